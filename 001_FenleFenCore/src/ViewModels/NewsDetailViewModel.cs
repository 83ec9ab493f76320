/*
 * Holds one news article received through navigation and uses its title as the page title.
 */
namespace FenleFen.Core.ViewModels
{
    public class NewsDetailViewModel : BaseViewModel<Models.NewsArticle>, IDoNotNeedLocalisation
    {
        public override string Title => Item?.title;
        
        public Models.NewsArticle Item { get; set; }

        public NewsDetailViewModel()
        {
            
        }

        public override void Prepare(Models.NewsArticle parameter)
        {
            Item = parameter;
        }
    }
}
