/*
 * Messenger message that names, by id, the folder whose content changed.
 */
using MvvmCross.Plugins.Messenger;

namespace FenleFen.Core
{
	public class FolderContentChangedMessage : MvxMessage
	{
		public FolderContentChangedMessage(object sender, string folderId) : base(sender)
		{
			FolderId = folderId;
		}

		public string FolderId { get; private set; }
	}
}
