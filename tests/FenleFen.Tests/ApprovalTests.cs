using System;
using System.IO;
using System.Linq;
using FenleFen.Stubs;
using Xunit;

namespace FenleFen.Tests
{
	public class ApprovalTests : AppTest
	{
		/// <summary>Signs in as jansen (company 101 active, confirmation by PIN) and opens Approvals from the menu.</summary>
		string OpenApprovals()
		{
			// This user needs an SMS code at login; SignIn types Portal.LastSmsCode before the
			// PIN, and the PIN it sets is the one the PIN-confirmed send types later.
			SignIn("jansen", "Welkom01");
			return Phone.Tap("menu_aproval");
		}

		/// <summary>Opens agreement n of the list and its first file.</summary>
		string Review(int n)
		{
			// Opening a file of the agreement is what enables btnApprove (see the first test), so
			// callers can approve or reject right after Review.
			Phone.Item("lstAgreements", n);
			return Phone.Item("lstFiles", 0);
		}

		/// <summary>
		/// Company throws through First on an unknown company id, and Single throws when the
		/// agreement id is missing or repeated, so a wrong id fails the test at once.
		/// </summary>
		PortalServer.Agreement Agreement(int company, string id)
		{
			// Read under the same lock the server takes while it handles a request, so a request
			// in flight cannot change the record halfway.
			lock (Portal.State)
				return Portal.State.Company(company).Agreements.Single(a => a.Id == id);
		}

		static bool Shown(string evt)
		{
			// Contains matches whole events only, so evt must be the full text of the event.
			lock (Device.Events)
				return Device.Events.Contains(evt);
		}

		[Fact]
		public void ReviewTwoAgreementsAndSendWithPin()
		{
			var list = OpenApprovals();
			Assert.Contains("#0: Aangifte omzetbelasting 1e kwartaal 2025\n", list);
			Assert.Contains("#1: Jaarrekening heel jaar 2024\n", list);
			// The send menu item appears only once an agreement has been judged, as the list after
			// the first approval shows.
			Assert.DoesNotContain("ApprovalSend", list);

			var detail = Phone.Item("lstAgreements", 0);
			Assert.Contains("#1: ID | 43", detail);
			Assert.Contains("#5: Betalingskenmerk | 1234 5678 9012 3456", detail);
			Assert.Contains("[btnApprove] Button \"Akkoord\" (disabled)", detail);
			// Opening the first file is what turns Akkoord from disabled to enabled.
			detail = Phone.Item("lstFiles", 0);
			Assert.Contains("[btnApprove] Button \"Akkoord\"\n", detail);
			lock (Device.Events)
				Assert.Contains(Device.Events, e => e.StartsWith("open: ") && e.EndsWith("aangifte-ob-2025-q1.pdf application/pdf"));
			Assert.Contains("dialog: [prompt] Opmerking Het document wordt goedgekeurd.", Phone.Tap("btnApprove"));
			// The answer becomes the agreement's remark, which is checked as Remark on agreement
			// 43 at the end.
			list = Phone.Answer("Akkoord");
			Assert.Contains("#0: Aangifte omzetbelasting 1e kwartaal 2025 | Goedgekeurd", list);
			Assert.Contains("menu: [ApprovalSend] Verzenden", list);

			Review(1);
			// Agreement 42 does not get the remark prompt at this point; approving it opens a
			// separate screen with the established checkbox and date.
			var annual = Phone.Tap("btnApprove");
			Assert.StartsWith("MainActivity: MenuFragment, AnnualApprovalFragment", annual);
			Phone.Tap("chkEstablished");
			Assert.Contains("dialog: [date]", Phone.Tap("btnDate"));
			// The date is answered year first and shown on the button day first.
			Assert.Contains("[btnDate] Button \"20-05-2025\"", Phone.Answer("2025-05-20"));
			Assert.Contains("dialog: [prompt] Opmerking", Phone.Tap("btnOk"));
			// An empty remark is accepted on approval, unlike on rejection.
			Phone.Answer("");

			var send = Phone.Menu("ApprovalSend");
			// Both judged agreements are counted: the one approved with a remark and the one
			// approved through the separate screen.
			Assert.Contains("U heeft 2 document(en) beoordeeld.", send);
			Assert.Contains("Bevestig het verzenden met uw PIN-code.", send);
			// This company confirms by PIN, so the PIN set at sign-in is the code.
			Phone.Type("txtCode", "12345");
			Assert.Contains("dialog: [alert]  De documenten zijn verzonden.", Phone.Tap("btnSend"));
			list = Phone.Ok();
			// Approved agreements leave the list, so the third open agreement moves up to #0.
			Assert.Contains("#0: Opdrachtbevestiging heel jaar 2025\n", list);
			Assert.DoesNotContain("Jaarrekening", list);

			var vat = Agreement(101, "43");
			Assert.Equal(("approved", "Akkoord"), (vat.Status, vat.Remark));
			var report = Agreement(101, "42");
			Assert.Equal("approved", report.Status);
			Assert.True(report.Established);
			Assert.Equal(new System.DateTime(2025, 5, 20), report.EstablishDate);
		}

		[Fact]
		public void AgreementsWithoutAFileNameOrWithAWeekPeriodAreListed()
		{
			// Both changes are made under one lock, so no request sees one without the other.
			lock (Portal.State)
			{
				Agreement(101, "42").Document = null;
				// A period of 105 is listed as Week 5, per the assertion below.
				Agreement(101, "43").Periode = 105;
			}
			var list = OpenApprovals();
			Assert.Contains("#0: Aangifte omzetbelasting Week 5 2025\n", list);
			Assert.Contains("#1: Jaarrekening heel jaar 2024\n", list);

			var detail = Phone.Item("lstAgreements", 1);
			// With Document null, the detail still lists the report and the minutes.
			Assert.Contains("#0: Rapport | jaarrekening-2024.pdf\n        #1: Bijlagen | notulen-ava-2025.txt\n", detail);
		}

		[Fact]
		public void WithSmsConfirmationTheCodeIsRequestedAndChecked()
		{
			SignIn("jansen", "Welkom01");
			// The list left for the dashboard still hears of the changes the next one makes.
			Phone.Tap("menu_aproval");
			Phone.Tap("menu_dashboard");
			// Anything the app writes to standard error while it switches company and handles
			// approvals is collected here, then checked for exceptions at the end.
			var log = new StringWriter();
			var stderr = Console.Error;
			Console.SetError(log);
			Phone.Tap("btnOtherClient");
			// Client #1 is company 102, whose agreement 45 is checked at the end and whose
			// confirmation is by SMS.
			Phone.Item("lstClients", 1);
			Phone.Tap("menu_aproval");
			Review(0);
			Phone.Tap("btnReject");
			Phone.Answer("Bedrag klopt niet");

			var send = Phone.Menu("ApprovalSend");
			Assert.Contains("Bevestig het verzenden met uw SMS-code.", send);
			Assert.Contains("[txtCode] EditText hint=\"SMS-code\"", send);
			// Opening the send screen for an SMS-confirmed company makes the portal issue a code,
			// which is reported by this toast.
			Assert.True(Shown("toast: De SMS-code is verstuurd."));
			Phone.Type("txtCode", Portal.LastSmsCode);
			Assert.Contains("De documenten zijn verzonden.", Phone.Tap("btnSend"));
			// Standard error is restored before the collected log is checked.
			Console.SetError(stderr);
			Assert.DoesNotContain("Exception", log.ToString());

			var payroll = Agreement(102, "45");
			Assert.Equal(("rejected", "Bedrag klopt niet"), (payroll.Status, payroll.Remark));
		}

		[Fact]
		public void RejectingWithoutARemarkIsRefused()
		{
			OpenApprovals();
			Review(0);
			Phone.Tap("btnReject");

			// An empty remark on rejection raises the alert instead of recording the rejection.
			var screen = Phone.Answer("");
			Assert.Contains("dialog: [alert] Opmerking verplicht Geef een opmerking op als u het document afwijst.", screen);
			screen = Phone.Ok();
			Assert.StartsWith("MainActivity: MenuFragment, ApprovalDetailFragment", screen);
			// Back on the list, the agreement is not marked as rejected.
			Assert.DoesNotContain("Afgekeurd", Phone.Back());
		}

		[Fact]
		public void AWrongCodeShowsThePortalsErrorAndNothingIsRecorded()
		{
			OpenApprovals();
			Review(0);
			Phone.Tap("btnApprove");
			Phone.Answer("");
			Phone.Menu("ApprovalSend");
			// A code that is not the PIN set at sign-in, so the portal refuses the send.
			Phone.Type("txtCode", "99999");

			var screen = Phone.Tap("btnSend");
			// The portal's own error text is shown after the app's prefix.
			Assert.Contains("dialog: [alert]  Verzenden mislukt: Onjuiste pincode", screen);
			// Agreement 43 keeps the status open after the refused send.
			Assert.Equal("open", Agreement(101, "43").Status);
		}

		[Fact]
		public void AnAgreementThatNeedsSigningOffersToLogInOnThePortal()
		{
			OpenApprovals();
			// Agreement #2 is the one that needs signing, so opening its file asks first.
			Phone.Item("lstAgreements", 2);

			var screen = Phone.Item("lstFiles", 0);
			Assert.Contains("dialog: [confirm]  Dit document moet digitaal ondertekend worden.", screen);
			Assert.Contains("(Bestand bekijken/Inloggen)", screen);
			// Cancel takes the dialog's second choice, Inloggen, which opens the portal's signing
			// page in the browser instead of the file.
			Phone.Cancel();
			Assert.True(Shown("browser: https://portal.example/index.php5?set_active_module_id=eaa&command=eaat40"));
		}
	}
}
