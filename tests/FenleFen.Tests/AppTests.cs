using System;
using System.IO;
using System.Threading.Tasks;
using DeviceRunner;
using PortalServer;
using Xunit;

namespace FenleFen.Tests
{
	/// <summary>The app on the device runner, pointed at the portal stand-in on a free 127.0.0.1 port, on a fresh phone.</summary>
	public abstract class AppTest : IDisposable
	{
		protected readonly Portal Portal = Portal.Start(0);
		protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "fenlefen-phone-" + Guid.NewGuid());
		protected Phone Phone;

		protected string Start(bool fingerprint = false)
		{
			Phone = Phone.Start(DataFolder, Portal.BaseUrl, fingerprint);
			return Phone.Screenshot;
		}

		/// <summary>Connects the phone as a user without SMS code and sets the PIN: the dashboard shows.</summary>
		protected string SignIn(string user = "devries", string password = "Geheim02", string pin = "12345")
		{
			Start();
			Phone.Type("txtUsername", user);
			Phone.Type("txtPassword", password);
			Phone.Tap("btnLogin");
			if (Portal.LastSmsCode != null)
				Phone.Type("txtSms", Portal.LastSmsCode);
			Phone.Type("txtPin", pin);
			return Phone.Tap("btnSave");
		}

		/// <summary>Stops the portal from another thread: the stop's continuations must not wait for the phone's main thread.</summary>
		protected void StopPortal() => Task.Run(Portal.StopAsync).Wait();

		public void Dispose() => Portal.Dispose();
	}

	public class StartTests : AppTest
	{
		[Fact]
		public void ANewDeviceOpensOnTheLoginScreen()
		{
			var screen = Start();

			Assert.StartsWith("AuthActivity: LoginFragment", screen);
			Assert.Contains("Maak eenmalig verbinding", screen);
			Assert.Contains("[txtUsername] EditText hint=\"Gebruikersnaam\"", screen);
			Assert.Contains("[btnLogin] Button \"Verbinden\" (disabled)", screen);
			Phone.Type("txtUsername", "devries");
			Assert.Contains("[btnLogin] Button \"Verbinden\" (disabled)", Phone.Screenshot);
			Assert.Contains("[btnLogin] Button \"Verbinden\"\n", Phone.Type("txtPassword", "Geheim02"));
		}
	}
}
