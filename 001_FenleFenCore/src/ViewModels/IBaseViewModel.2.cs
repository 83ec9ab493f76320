namespace FenleFen.Core.ViewModels
{
    public interface IBaseViewModel
    {
        /// <summary>
        /// Each view model exposes a page title and an app-name title separately.
        /// </summary>
        string Title { get; }
        string AppNameTitle { get; }
    }
}
