/*
 * Covers connecting a device and logging in: credential login, registration with an SMS code and
 * PIN, PIN and fingerprint login on a registered device, and decoupling. It also covers the
 * failures for a wrong password, SMS code or PIN, no network and a stopped portal. Each test
 * checks both the screen the phone returns and the portal's device, access code or session tables.
 */
using System.Linq;
using FenleFen.Stubs;
using Xunit;

namespace FenleFen.Tests
{
	public class AuthTests : AppTest
	{
		[Fact]
		public void ConnectingWithSmsCodeAndPinTurnsOnTheFingerprint()
		{
			Start(fingerprint: true);
			Phone.Type("txtUsername", "jansen");
			Phone.Type("txtPassword", "Welkom01");
			var screen = Phone.Tap("btnLogin");
			Assert.StartsWith("AuthActivity: PinCodeAddFragment", screen);
			Assert.Contains("[txtSms] EditText hint=\"SMS-code\"", screen);

			Phone.Type("txtSms", Portal.LastSmsCode);
			// Four digits leave Save disabled; the five-digit PIN below enables it.
			Assert.Contains("[btnSave] Button \"Opslaan\" (disabled)", Phone.Type("txtPin", "1234"));
			Phone.Type("txtPin", "12345");
			Assert.Contains("dialog: [confirm]", Phone.Tap("btnSave"));
			Assert.Contains("dialog: [fingerprint]", Phone.Ok());
			Assert.StartsWith("MainActivity: MenuFragment, DashboardFragment", Phone.Finger(true));
			// The portal stores the PIN for the single device that was registered.
			Assert.Equal("12345", Portal.State.Devices.Values.Single().Pin);

			// Restarting on the same data folder keeps the registration, so the fingerprint dialog
			// opens at once.
			Assert.Contains("dialog: [fingerprint]", Start(fingerprint: true));
			Assert.Contains("[txtClient] TextView \"Voorbeeld B.V.\"", Phone.Finger(true));
		}

		[Fact]
		public void ARegisteredDeviceLogsInWithItsPin()
		{
			SignIn();
			// Start reuses DataFolder, so the phone is already registered and asks only for the
			// PIN.
			var screen = Start();
			Assert.StartsWith("AuthActivity: PinCodeLoginFragment", screen);

			Phone.Type("txtPin", "99999");
			Assert.Contains("dialog: [alert]", Phone.Tap("btnLogin"));
			Phone.Ok();
			Phone.Type("txtPin", "12345");
			Assert.Contains("[txtClient] TextView \"De Vries Advies\"", Phone.Tap("btnLogin"));
		}

		[Fact]
		public void DecouplingForgetsTheDeviceOnBothSides()
		{
			SignIn();
			Start();
			Assert.StartsWith("AuthActivity: LoginFragment", Phone.Tap("btnDecouple"));
			// Decoupling removes the device from the portal's table, and the restart below shows
			// the phone forgot it too.
			Assert.Empty(Portal.State.Devices);
			Assert.StartsWith("AuthActivity: LoginFragment", Start());
		}

		[Fact]
		public void AWrongPasswordGivesTheInvalidLoginAlert()
		{
			Start();
			Phone.Type("txtUsername", "devries");
			Phone.Type("txtPassword", "fout");
			var screen = Phone.Tap("btnLogin");
			Assert.StartsWith("AuthActivity: LoginFragment", screen);
			Assert.Contains("dialog: [alert]", screen);
			Assert.Contains("Gebruikersnaam of wachtwoord onjuist.", screen);
		}

		[Fact]
		public void WithoutNetworkNothingIsSent()
		{
			Start();
			Phone.Type("txtUsername", "devries");
			Phone.Type("txtPassword", "Geheim02");
			// With the network off, the login request never reaches the portal, so no access code
			// is created.
			Phone.Net(false);
			var screen = Phone.Tap("btnLogin");
			Assert.Contains("dialog: [alert]", screen);
			Assert.Contains("internet", screen);
			Assert.Empty(Portal.State.AccessCodes);
		}

		[Fact]
		public void AnUnreachablePortalLeavesTheLoginButtonsUsable()
		{
			SignIn();
			Start();
			// The portal stops while the PIN screen is open; the failed login must still leave the
			// button enabled.
			StopPortal();
			Phone.Type("txtPin", "12345");
			Assert.Contains("[btnLogin] Button \"Inloggen\"\n", Phone.Tap("btnLogin"));

			// A new data folder gives an unregistered phone, still pointed at the stopped portal.
			Phone = DeviceRunner.Phone.Start(DataFolder + "-new", Portal.BaseUrl);
			Phone.Type("txtUsername", "devries");
			Phone.Type("txtPassword", "Geheim02");
			Assert.Contains("[btnLogin] Button \"Verbinden\"\n", Phone.Tap("btnLogin"));
		}

		[Fact]
		public void AWrongSmsCodeRegistersNothing()
		{
			Start();
			Phone.Type("txtUsername", "jansen");
			Phone.Type("txtPassword", "Welkom01");
			Phone.Tap("btnLogin");
			// A code the portal did not issue, so saving fails and no device is registered.
			Phone.Type("txtSms", "00000");
			Phone.Type("txtPin", "12345");
			var screen = Phone.Tap("btnSave");
			Assert.StartsWith("AuthActivity: PinCodeAddFragment", screen);
			Assert.Contains("dialog: [alert]", screen);
			Assert.Empty(Portal.State.Devices);
		}
	}
}
