/*
 * An empty view model with no behaviour. Because it implements IDoNotNeedLocalisation, no
 * localisation file is loaded for it.
 */
namespace FenleFen.Core.ViewModels
{
    using Plugin.Connectivity;
    using FenleFen.Core.Resources;

    public class AuthViewModel : BaseViewModel,IDoNotNeedLocalisation
	{
		public AuthViewModel()
		{
           
        }


    }
}
