/*
 * A plain title and subtitle pair for display; the constructor with arguments and CreateProperty
 * fill it the same way.
 */
namespace FenleFen.Core.Models
{
    public class PropertyItem : IPropertyItem
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }

        public PropertyItem() { }
        public PropertyItem(string title, string subTitle) {
            Title = title;
            SubTitle = subTitle;
        }

        public static PropertyItem CreateProperty(string title, string subTitle) => new PropertyItem() { Title = title, SubTitle = subTitle };

    }
}
