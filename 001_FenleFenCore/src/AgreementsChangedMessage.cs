/*
 * Messenger message that carries its sender and the agreement collection that changed, read
 * through the read-only AgreementCollection property.
 */
using MvvmCross.Plugins.Messenger;

namespace FenleFen.Core
{
	public class AgreementsChangedMessage : MvxMessage
	{
		public AgreementsChangedMessage(object sender, Models.AgreementCollection coll) : base(sender)
		{
			AgreementCollection = coll;
		}

		public Models.AgreementCollection AgreementCollection { get; private set; }
	}
}
