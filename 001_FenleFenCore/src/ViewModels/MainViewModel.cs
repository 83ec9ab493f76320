/*
 * Parameterless view model with no state, opted out of localisation.
 */
using FenleFen.Core.ViewModels;

namespace FenleFen.Core.ViewModels
{
    public class MainViewModel : BaseViewModel, IDoNotNeedLocalisation
    {
        public MainViewModel()
        {

        }
    }
}
