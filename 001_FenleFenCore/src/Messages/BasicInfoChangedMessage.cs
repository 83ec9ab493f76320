/*
 * A messenger message that announces a new BasicInfo to subscribers. It carries the sender and the
 * info, which receivers can read but not replace.
 */
using FenleFen.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace FenleFen.Core.Messages
{
    public class BasicInfoChangedMessage : MvxMessage
    {
        public BasicInfo BasicInfo { get; private set; }

        public BasicInfoChangedMessage(object sender, BasicInfo info) : base(sender)
        {
            BasicInfo = info;
        }
    }
}
