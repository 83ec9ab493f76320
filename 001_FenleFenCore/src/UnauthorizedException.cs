/*
 * Exception with no message or inner exception, so it is recognised only by its type.
 */
using System;

namespace FenleFen.Core
{
	public class UnauthorizedException : Exception
	{
		public UnauthorizedException ()
		{
		}
	}
}
