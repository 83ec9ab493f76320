/*
 * Messenger message that signals agreements were cleared; it carries only the sender and no other
 * data.
 */
using MvvmCross.Plugins.Messenger;

namespace FenleFen.Core
{
	public class AgreementsClearedMessage : MvxMessage
	{
		public AgreementsClearedMessage(object sender) : base(sender)
		{
		}
	}
}
