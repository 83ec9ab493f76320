/*
 * Describes one list row: a header, hint, plain label, menu entry with a command, or switch. Each
 * factory method sets only the fields its row type uses.
 */
using System;
using MvvmCross.Core.ViewModels;
namespace FenleFen.Core.Models
{
    public class LabelItem
    {
        public string Title { get; set; }
        public LabelType Type { get; set; }
        public MvxAsyncCommand Command { get; set; }
        /// <summary>
        /// A switch reads and writes its state through these delegates, so the item itself stores
        /// no on/off value.
        /// </summary>
        public Func<bool> GetSelected { get; set; }
        public Action<bool> SetSelected { get; set; }

        public static LabelItem CreateHeader(string label) => new LabelItem() { Title = label, Type = LabelType.Header };
        public static LabelItem CreateHint(string label) => new LabelItem() { Title = label, Type = LabelType.Hint };
        /// <summary>
        /// Type stays Default (0), since it is not set here.
        /// </summary>
        public static LabelItem CreateLabel(string label) => new LabelItem() { Title = label };
        public static LabelItem CreateMenu(string label, MvxAsyncCommand command) => new LabelItem() { Title = label, Type = LabelType.Menu, Command = command };
        public static LabelItem CreateSwitch(string label, Func<bool> getSelected, Action<bool> setSelected) =>
            new LabelItem() { Title = label, Type = LabelType.Switch, GetSelected = getSelected, SetSelected = setSelected };

        /// <summary>
        /// Values are explicit, so stored or compared numbers keep their meaning if members are
        /// reordered.
        /// </summary>
        public enum LabelType
        {
            Default = 0,
            Menu = 1,
            Switch = 2,
            Header = 3,
            Hint = 4
        }
    }
}
