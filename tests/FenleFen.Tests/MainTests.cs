/*
 * Checks the main menu and client switching. The nav items follow the active company's modules,
 * and choosing another client moves the portal session to that company. Signing out removes the
 * session, and a cleared session table sends the app back to the PIN screen.
 */
using System.Linq;
using Xunit;

namespace FenleFen.Tests
{
	public class MainTests : AppTest
	{
		[Fact]
		public void ChoosingAnotherClientSwitchesThePortalAndTheScreens()
		{
			Assert.Contains("[txtClient] TextView \"Voorbeeld B.V.\"", SignIn("jansen", "Welkom01"));
			// Company 101 has the news module, and the second client below does not.
			Assert.Contains("nav: [menu_news]", Phone.Menu("home"));
			Phone.Back();

			var screen = Phone.Tap("btnOtherClient");
			Assert.Contains("ClientsFragment", screen);
			Assert.Contains("Voorbeeld B.V. | (actief)", screen);

			screen = Phone.Item("lstClients", 1);
			Assert.StartsWith("MainActivity: MenuFragment, DashboardFragment", screen);
			Assert.Contains("[txtClient] TextView \"Jansen Holding B.V.\"", screen);
			Assert.DoesNotContain("nav: [menu_news]", Phone.Menu("home"));
			// Only one session exists, and it now points at company 102.
			Assert.Equal(102, Portal.State.Sessions.Values.Single().CompanyId);
		}

		[Fact]
		public void TheMenuFollowsTheModulesAndSigningOutEndsTheSession()
		{
			SignIn();
			var screen = Phone.Menu("home");
			Assert.Contains("nav: [menu_news]", screen);
			Assert.Contains("nav: [menu_dossier]", screen);
			// The default user's company has no approval module.
			Assert.DoesNotContain("nav: [menu_aproval]", screen);

			Assert.StartsWith("AuthActivity: PinCodeLoginFragment", Phone.Tap("menu_signout"));
			Assert.Empty(Portal.State.Sessions);
			Assert.DoesNotContain("DashboardFragment", Phone.Back());
		}

		[Fact]
		public void AClientWithoutAModuleListCanBeChosen()
		{
			// A null module list must not stop the client from being chosen; it then shows no
			// approvals.
			lock (Portal.State)
				Portal.State.Company(102).Modules = null;
			SignIn("jansen", "Welkom01");
			Phone.Tap("btnOtherClient");

			Assert.Contains("[txtClient] TextView \"Jansen Holding B.V.\"", Phone.Item("lstClients", 1));
			Assert.DoesNotContain("nav: [menu_aproval]", Phone.Menu("home"));
		}

		[Fact]
		public void AnExpiredSessionLeadsToThePinScreen()
		{
			SignIn();
			// Clearing every session makes the next portal request fail as expired.
			lock (Portal.State)
				Portal.State.Sessions.Clear();

			var screen = Phone.Tap("menu_dashboard");
			Assert.Contains("dialog: [alert]", screen);
			Assert.StartsWith("AuthActivity: PinCodeLoginFragment", Phone.Ok());
		}
	}
}
