/*
 * Chooses a RecyclerView layout for dossier list items: DossierMetaData items get the metadata row
 * and every other item gets the file row. The enum values 0 and 1 are the view type numbers passed
 * between the two methods.
 */
using FenleFen.Core.Models;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace FenleFen.Droid.Views.Main.Files
{
    public class OnlineDossierTemplateSelector : MvxTemplateSelector<object>
    {
        public override int GetItemLayoutId(int fromViewType)
        {
            switch ((OrderTemplate)fromViewType)
            {
                case OrderTemplate.metadata:
                    return Resource.Layout.OnlineDossierFileMetaDataListItem;
                case OrderTemplate.file:
                    return Resource.Layout.OnlineDossierFileListItem;
                default:
                    throw new System.ArgumentException(nameof(fromViewType));
            }
        }

        protected override int SelectItemViewType(object item)

        {
            // Null and any type other than DossierMetaData fall through to the file row.
            var orderTemplate = OrderTemplate.file;

            if (item is DossierMetaData)
                orderTemplate = OrderTemplate.metadata;

            return (int)orderTemplate;
        }

        private enum OrderTemplate
        {
            metadata,
            file
        }
    }
}
