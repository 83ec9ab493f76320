/*
 * Covers the news list and detail, the office contact screen and how both rely on data the app
 * stores on the phone. The news test ages the stored news.json through its CreatedAt to make the
 * app fetch again. The contact test deletes basicinfo.json and stops the portal, so the screen has
 * neither stored nor fetched office data. ContactTests also shows the contact screen following the
 * active company.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using FenleFen.Stubs;
using PortalServer;
using Xunit;

namespace FenleFen.Tests
{
	public class NewsTests : AppTest
	{
		[Fact]
		public void NewsShowsThePortalsArticlesAndOpensOne()
		{
			SignIn();

			var screen = Phone.Tap("menu_news");
			Assert.StartsWith("MainActivity: MenuFragment, NewsFragment", screen);
			// Articles are listed newest first, with the published date shown day first.
			Assert.Contains("#0: Deadline aangifte inkomstenbelasting | 01-03-2025 | Dien uw aangifte uiterlijk 1 mei in.", screen);
			Assert.Contains("#1: Nieuwe tarieven 2025 | 06-01-2025 | De belastingtarieven voor 2025 zijn bekend.", screen);
			Assert.Contains("#2: Ons kantoor is verhuisd | 25-11-2024 |", screen);

			screen = Phone.Item("lstNews", 2);
			Assert.StartsWith("MainActivity: MenuFragment, NewsDetailFragment", screen);
			Assert.Contains("[toolbar] Toolbar \"Ons kantoor is verhuisd\"", screen);
			Assert.Contains("[txtDate] TextView \"25-11-2024\"", screen);
			// The content is shown as the portal sent it, markup included.
			Assert.Contains("[txtContent] TextView \"<p>Per 1 december zit ons kantoor aan het Stationsplein 1 in Utrecht.</p>\"", screen);
		}

		[Fact]
		public void ReloadFetchesOnlyWhenTheStoredNewsIsOverAnHourOld()
		{
			SignIn();
			Phone.Tap("menu_news");
			// The article is added under the lock after the news was stored, so only a new fetch
			// can show it.
			lock (Portal.State)
				Portal.State.News.Add(new NewsItem { Id = "4", Title = "Kantoor gesloten op Koningsdag", Introduction = "Op 27 april zijn wij gesloten.", Published = new DateTime(2025, 4, 1) });

			// The stored news is recent, so the reload does not fetch and the new article stays
			// hidden.
			Assert.DoesNotContain("Koningsdag", Phone.Tap("btnReload"));

			// The stored news file is searched for anywhere under the phone's data folder, and the
			// first match is used.
			var stored = Directory.GetFiles(DataFolder, "news.json", SearchOption.AllDirectories)[0];
			var entry = JsonNode.Parse(File.ReadAllText(stored));
			// Setting the stored time two hours back makes the next reload fetch from the portal.
			entry["CreatedAt"] = DateTimeOffset.Now.AddHours(-2);
			File.WriteAllText(stored, entry.ToJsonString());

			var screen = Phone.Tap("btnReload");
			Assert.Contains("#0: Kantoor gesloten op Koningsdag | 01-04-2025 | Op 27 april zijn wij gesloten.", screen);
			// The new article comes first and the three older ones move down one place.
			Assert.Contains("#3: Ons kantoor is verhuisd", screen);
		}
	}

	public class ContactTests : AppTest
	{
		[Fact]
		public void ContactShowsTheActiveClientsOfficeAndItsAddressOnAMap()
		{
			SignIn("jansen", "Welkom01");

			var screen = Phone.Tap("menu_contact");
			Assert.StartsWith("MainActivity: MenuFragment, ContactFragment", screen);
			Assert.Contains("[txtOffice] TextView \"Kantoor Utrecht\"", screen);
			Assert.Contains("[txtAddressLine1] TextView \"Stationsplein 1\"", screen);
			Assert.Contains("[txtAddressLine2] TextView \"3511 AB Utrecht\"", screen);
			Assert.Contains("[txtPhone] TextView \"030-1234567\"", screen);
			Assert.Contains("[txtEmail] TextView \"utrecht@kantoor.example\"", screen);

			Phone.Tap("address");
			// Tapping the address opens a geo URI with both address lines joined by spaces and
			// percent-encoded.
			Assert.Contains("map: geo:0,0?q=Stationsplein%201%203511%20AB%20Utrecht", Device.Events);

			Phone.Tap("menu_dashboard");
			Phone.Tap("btnOtherClient");
			Phone.Item("lstClients", 1);
			screen = Phone.Tap("menu_contact");
			// After switching to company 102, the screen shows that company's office.
			Assert.Contains("[txtOffice] TextView \"Kantoor Amersfoort\"", screen);
			Assert.Contains("[txtAddressLine1] TextView \"Hof 12\"", screen);
			Assert.Contains("[txtPhone] TextView \"033-7654321\"", screen);
		}

		[Fact]
		public void WithoutBasicInfoTheContactScreenOpensWithoutAddress()
		{
			SignIn();
			// Without stored basic info and with the portal stopped, the contact screen has no
			// office data to show.
			foreach (var stored in Directory.GetFiles(DataFolder, "basicinfo.json", SearchOption.AllDirectories))
				File.Delete(stored);
			StopPortal();

			Assert.StartsWith("MainActivity: MenuFragment, ContactFragment", Phone.Tap("menu_contact"));
			Phone.Tap("address");
			// Without an address, tapping it opens no map.
			Assert.DoesNotContain(Device.Events, e => e.StartsWith("map:"));
		}
	}
}
