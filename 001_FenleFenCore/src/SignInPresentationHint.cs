/*
 * Empty presentation hint that a presenter can react to when signing in.
 */
using MvvmCross.Core.ViewModels;

namespace FenleFen.Core
{
	public class SignInPresentationHint : MvxPresentationHint
	{
	}
}
