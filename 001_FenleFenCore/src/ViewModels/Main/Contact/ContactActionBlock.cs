/*
 * Bindable contact row with a label, text and up to two async actions, each with an icon. Each
 * command runs its action only when one is set. HasPrimaryAction and HasSecondaryAction let a view
 * check which actions exist. The secondary action and its icon are optional, which is why that
 * icon is nullable.
 */
using System;
using MvvmCross.Commands;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels.Main.Contact {
    public class ContactActionBlock {
        public ContactActionBlock(
            string label,
            string text,
            Func<Task> primaryAction,
            Icon primaryIcon,
            Func<Task> secondaryAction = null,
            Icon? secondaryIcon = null) {
            Label = label;
            Text = text;
            PrimaryAction = primaryAction;
            PrimaryIcon = primaryIcon;
            SecondaryAction = secondaryAction;
            SecondaryIcon = secondaryIcon;
        }
        public string Label { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// A new command is built on each read, and it does nothing while PrimaryAction is null.
        /// </summary>
        public MvxAsyncCommand PrimaryCommand => new MvxAsyncCommand(async () => {
            if (PrimaryAction != null)
                await PrimaryAction();
        });

        public Func<Task> PrimaryAction { get; set; }
        public bool HasPrimaryAction => PrimaryAction != null;
        public Icon PrimaryIcon { get; set; }

        public MvxAsyncCommand SecondaryCommand => new MvxAsyncCommand(async () => {
            if (SecondaryAction != null)
                await SecondaryAction();
        });
        public Func<Task> SecondaryAction { get; set; }
        public bool HasSecondaryAction => SecondaryAction != null;
        public Icon? SecondaryIcon { get; set; }

        /// <summary>
        /// The four icon kinds a contact action can carry.
        /// </summary>
        public enum Icon {
            Phone,
            Email,
            Message,
            Location
        }
    }
}
