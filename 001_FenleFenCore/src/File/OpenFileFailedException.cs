using System;

namespace FenleFen.Core.File
{
	/// <summary>
	/// A downloaded document that the device could not open; the message is shown to the user.
	/// </summary>
	public class OpenFileFailedException : Exception
	{
		public OpenFileFailedException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
