/*
 * Pairs a display title with an async command to run for it; the two-argument constructor and
 * CreateButton yield the same filled object.
 */
using MvvmCross.Core.ViewModels;
namespace FenleFen.Core.Models
{
    public class ButtonItem
    {
        public string Title { get; set; }
        public MvxAsyncCommand Command { get; set; }

        public ButtonItem() { }
        public ButtonItem(string title, MvxAsyncCommand command)
        {
            Title = title;
            Command = command;
        }
        public static ButtonItem CreateButton(string title, MvxAsyncCommand command) => new ButtonItem() { Title = title, Command = command };
    }
}
