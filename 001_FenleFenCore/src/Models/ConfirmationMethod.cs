/*
 * Confirmation kinds numbered from 0, so the default value is PIN.
 */
namespace FenleFen.Core.Models
{
	public enum ConfirmationMethod
	{
		PIN = 0,
		SMS = 1,
		LOCAL_AUTH = 2
	}
}
