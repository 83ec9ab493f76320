/*
 * Menu entry made of an id, a title and a command; the three constants are fixed id values.
 */
using MvvmCross.Core.ViewModels;

namespace FenleFen.Core
{
	public class MenuItem
	{
		public const string menu_news = "news";
		public const string menu_dossier = "dossierpro";
		public const string menu_approve = "eaa";

        public string Id { get; set; }

		public string Title { get; set; }

		public IMvxCommand Command { get; set; }
	}
}
