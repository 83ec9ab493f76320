using System;

namespace FenleFen.Core.HttpExtensions
{
	/// <summary>
	/// The portal no longer knows the session (410 Gone) and no handler was given for it.
	/// </summary>
	public class NoSessionException : Exception
	{
		public NoSessionException(string message) : base(message)
		{
		}
	}
}
