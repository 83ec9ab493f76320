/*
 * Result contract with separate settable error, general and success message strings.
 */
namespace FenleFen.Core.Models
{
	public interface IApiResult
	{
		string ErrorMessage { get; set; }
		string Message { get; set; }
		string SuccessMessage { get; set; }
	}
}
