// Stand-in for the Java bridge of Xamarin.Android (Java.Lang, Java.IO, Android.Runtime): plain .NET objects, no JVM behind them.
using System;

namespace Java.Lang
{
	/// <summary>Base of every Android object; here a plain .NET object.</summary>
	public class Object : Android.Runtime.IJavaObject
	{
		public Object()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public interface ICharSequence : Android.Runtime.IJavaObject
	{
	}

	/// <summary>A text as a Java char sequence.</summary>
	internal class CharSequence : Object, ICharSequence
	{
		readonly string text;

		public CharSequence(string text)
		{
			this.text = text ?? "";
		}

		public override string ToString() => text;
	}
}

namespace Java.IO
{
	/// <summary>A path on the device's storage.</summary>
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			Path = path;
		}

		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);

		public override string ToString() => Path;
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0
	}

	public interface IJavaObject : IDisposable
	{
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
	}

	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			return (TResult)instance;
		}
	}
}
