using System;

namespace FenleFen.Core.Api.Exceptions
{
	/// <summary>
	/// A login, PIN registration or device step that failed; the message is shown to the user.
	/// </summary>
	public class LoginFailedException : Exception
	{
		public LoginFailedException(string message) : base(message)
		{
		}

		public LoginFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
