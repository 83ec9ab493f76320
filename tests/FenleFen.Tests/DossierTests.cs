/*
 * Walks the dossier of company 101: folders, files, online archives, sorting, the text viewer,
 * downloads and sharing. Downloads land in the phone's external Download folder and shared copies
 * in its files folder. Both are compared byte for byte with the portal's Document.Bytes, read
 * under a lock on Portal.State. Removing a document from the portal between listing and opening
 * shows how the app reports a missing file.
 */
using System;
using System.IO;
using System.Linq;
using FenleFen.Stubs;
using Xunit;

namespace FenleFen.Tests
{
	public class DossierTests : AppTest
	{
		/// <summary>
		/// Where opened files are stored on the phone, inside the test's data folder.
		/// </summary>
		string Downloads => Path.Combine(DataFolder, "external", "files", "Download", "dordavia");

		byte[] PortalBytes(string name)
		{
			// First takes the first document with that name in any folder or archive of the
			// company.
			lock (Portal.State)
				return Portal.State.Company(101).Documents.First(d => d.Name == name).Bytes;
		}

		/// <summary>Jansen's client 101 has the dossier with folders, a text file and online archives.</summary>
		string OpenDossier()
		{
			SignIn("jansen", "Welkom01");
			return Phone.Tap("menu_dossier");
		}

		[Fact]
		public void BrowseAFolderAndOpenAFile()
		{
			var screen = OpenDossier();
			// Folders come before files, and file sizes are shown in bytes.
			Assert.Contains("#0: Administratie | Map\n        #1: Belastingen | Map\n        #2: Jaarrekeningen | Map\n        #3: welkom.txt | 83 B", screen);
			// The root does not offer upload, while the Administratie folder below does.
			Assert.DoesNotContain("DocumentAdd", screen);

			screen = Phone.Item("lstDossier", 0);
			Assert.Contains("#0: Facturen 2024 | Map\n        #1: bankafschrift-januari.pdf | 592 B", screen);
			Assert.Contains("menu: [DocumentAdd]", screen);
			Phone.Item("lstDossier", 1);

			var stored = Path.Combine(Downloads, "bankafschrift-januari.pdf");
			// The file is opened from the Download folder with its PDF type.
			Assert.Contains("open: " + stored + " application/pdf", Device.Events);
			Assert.Equal(PortalBytes("bankafschrift-januari.pdf"), File.ReadAllBytes(stored));
			Assert.Contains("#3: welkom.txt", Phone.Back());
		}

		[Fact]
		public void TheListShowsTheOrderSentToThePortal()
		{
			// Belastingen the newest folder, so each of the four orders differs.
			lock (Portal.State)
				Portal.State.Company(101).Folders.First(f => f.Name == "Belastingen").Date = new DateTime(2025, 1, 1);
			// With Belastingen newest, each sort gives its own order: by name ascending and
			// descending, by date ascending with Belastingen last, and by date descending with
			// Belastingen first.
			OpenDossier();
			Assert.Contains("#0: Jaarrekeningen | Map\n        #1: Belastingen | Map\n        #2: Administratie | Map", Phone.Menu("sort_docname_desc"));
			Assert.Contains("#0: Jaarrekeningen | Map\n        #1: Administratie | Map\n        #2: Belastingen | Map", Phone.Menu("sort_docdate_asc"));
			Assert.Contains("#0: Belastingen | Map\n        #1: Administratie | Map\n        #2: Jaarrekeningen | Map", Phone.Menu("sort_docdate_desc"));
			Assert.Contains("#0: Administratie | Map\n        #1: Belastingen | Map\n        #2: Jaarrekeningen | Map", Phone.Menu("sort_docname_asc"));
		}

		[Fact]
		public void ATextFileShowsInTheViewer()
		{
			OpenDossier();
			var screen = Phone.Item("lstDossier", 3);
			// A text file opens in the built-in viewer.
			Assert.StartsWith("MainActivity: MenuFragment, TxtViewerFragment", screen);
			Assert.Contains("[toolbar] Toolbar \"welkom.txt\"", screen);
			Assert.Contains("[txtDocument] TextView \"Welkom in uw digitale dossier.", screen);
			// The text file is not saved to the Download folder.
			Assert.False(Directory.Exists(Downloads));
		}

		[Fact]
		public void AFileThePortalNoLongerHasIsLoggedAndShown()
		{
			OpenDossier();
			// The folder is listed first, so the file stays in the list after the portal loses it.
			Phone.Item("lstDossier", 0);
			lock (Portal.State)
				Portal.State.Company(101).Documents.RemoveAll(d => d.Name == "bankafschrift-januari.pdf");
			// Standard error is captured only around the tap, to catch the app's log line for the
			// missing document.
			var log = new StringWriter();
			var stderr = Console.Error;
			Console.SetError(log);
			var screen = Phone.Item("lstDossier", 1);
			Console.SetError(stderr);

			Assert.Contains("mvx: Document Not Found", log.ToString());
			Assert.Contains("#1: bankafschrift-januari.pdf", screen);
			Assert.Contains("dialog: [alert] File Document Not Found", screen);
			// Nothing is opened or saved after the failed download.
			Assert.DoesNotContain(Device.Events, e => e.StartsWith("open:"));
			Assert.False(Directory.Exists(Downloads));
		}

		[Fact]
		public void AnOnlineArchiveListsItsFilesAndOpensThem()
		{
			OpenDossier();
			// Jaarrekeningen holds two online archives, listed with sizes like files.
			Assert.Contains("#0: 2022 | 592 B\n        #1: 2023 | 675 B", Phone.Item("lstDossier", 2));
			var screen = Phone.Item("lstDossier", 1);
			Assert.StartsWith("MainActivity: MenuFragment, DocumentFragment", screen);
			Assert.Contains("[toolbar] Toolbar \"2023\"", screen);
			// The archive's metadata entries are shown as key and value before its file list.
			Assert.Contains("#0: Jaar | 2023\n        #1: Status | Vastgesteld\n      [lstFiles]", screen);
			Assert.Contains("#0: jaarrekening-2023.pdf\n        #1: toelichting-2023.txt", screen);

			Phone.Item("lstFiles", 0);
			var stored = Path.Combine(Downloads, "jaarrekening-2023.pdf");
			Assert.Contains("open: " + stored + " application/pdf", Device.Events);
			Assert.Equal(PortalBytes("jaarrekening-2023.pdf"), File.ReadAllBytes(stored));

			Phone.Back();
			// Back returns to the folder, where #0 is the other archive.
			Assert.Contains("#0: Jaar | 2022", Phone.Item("lstDossier", 0));
		}

		[Fact]
		public void SelectedFilesAreDownloadedAndShared()
		{
			OpenDossier();
			Phone.Item("lstDossier", 0);
			// The second tap opens the Facturen 2024 subfolder.
			Phone.Item("lstDossier", 0);
			// A long press starts selection; after that a plain tap checks a file instead of
			// opening it, so no open event follows.
			Assert.Contains("#0: bon-kantoorartikelen.png | 139 B (checked)", Phone.LongItem("lstDossier", 0));
			Assert.Contains("#1: factuur-2024-001.pdf | 592 B (checked)", Phone.Item("lstDossier", 1));
			Assert.DoesNotContain(Device.Events, e => e.StartsWith("open:"));

			Phone.Menu("DocumentShare");
			var files = Path.Combine(DataFolder, "files", ".local", "share");
			Assert.Contains($"share: */* {files}/bon-kantoorartikelen.png {files}/factuur-2024-001.pdf", Device.Events);
			Assert.Equal(PortalBytes("factuur-2024-001.pdf"), File.ReadAllBytes(Path.Combine(files, "factuur-2024-001.pdf")));

			// A file gone from the portal stops the download: it is reported and nothing is shared.
			lock (Portal.State)
				Portal.State.Company(101).Documents.RemoveAll(d => d.Name == "factuur-2024-001.pdf");
			// The second share reports the missing file, and the event list still holds only the
			// first share.
			Assert.Contains("Document Not Found", Phone.Menu("DocumentShare"));
			Assert.Single(Device.Events, e => e.StartsWith("share:"));
		}
	}
}
