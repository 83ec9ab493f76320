/*
 * Immutable username and password pair that rejects null or empty values when it is constructed.
 */
using System;

namespace FenleFen.Core.Models
{
	public class UserCredentials
	{
		public UserCredentials(string username, string password)
		{
			// An empty string also throws ArgumentNullException, not ArgumentException.
			if (string.IsNullOrEmpty(username))
			{
				throw new ArgumentNullException(nameof(username));
			}
			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentNullException(nameof(password));
			}

			this.Username = username;
			this.Password = password;
		}

		public string Username { get; private set; }

		public string Password { get; private set; }
	}
}
