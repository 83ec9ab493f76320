/*
 * Empty presentation hints; SessionExpirationNavigationHandler sends SignOutPresentationHint
 * before it shows pin code login.
 */
using MvvmCross.Core.ViewModels;

namespace FenleFen.Core
{
	public class SignOutPresentationHint : MvxPresentationHint
	{
	}
	
	public class ResetRootNavigationPresentationHint : MvxPresentationHint
	{
	}
}
