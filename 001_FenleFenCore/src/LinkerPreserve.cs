/*
 * Keeps SQLitePersistentBlobCache referenced from a class marked Preserve. The static constructor
 * throws with that type's full name if the class is ever touched.
 */
using System;
using Akavache.Sqlite3;

namespace FenleFen.Core
{
	[Preserve]
	public static class LinkerPreserve
	{
		static LinkerPreserve()
		{
			throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
		}
	}

	public class PreserveAttribute : Attribute
	{
		public PreserveAttribute()
		{
		}
	}
}
