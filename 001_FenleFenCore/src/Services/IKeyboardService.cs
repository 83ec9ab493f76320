/*
 * Platform hook with a single operation that hides the keyboard.
 */
namespace FenleFen.Core.Services
{
	public interface IKeyboardService
	{
		void HideKeyboard();
	}
}
