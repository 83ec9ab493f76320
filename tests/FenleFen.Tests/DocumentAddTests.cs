/*
 * Exercises uploading a picture into the dossier root of company 103, which allows uploads. A
 * picture comes from the gallery or the camera, is sent as an image or a PDF under a typed name,
 * and its stored bytes are checked in the portal's document list. The root's Writable flag is
 * toggled under a lock on Portal.State to make an upload fail, and Device.GrantPermissions is
 * cleared to refuse the picker.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text;
using FenleFen.Stubs;
using Xunit;

namespace FenleFen.Tests
{
	public class DocumentAddTests : AppTest
	{
		/// <summary>
		/// The PNG that every test picks, copied into the test's output folder.
		/// </summary>
		static readonly string Photo = Path.Combine(AppContext.BaseDirectory, "Data", "documents", "photo.png");

		/// <summary>De Vries's dossier root allows upload.</summary>
		string OpenForm()
		{
			SignIn();
			Phone.Tap("menu_dossier");
			return Phone.Menu("DocumentAdd");
		}

		byte[] Uploaded(string name)
		{
			// Single throws when no file or more than one file with that name is in the root, so a
			// missing or repeated upload fails the test.
			lock (Portal.State)
				return Portal.State.Company(103).Documents.Single(d => d.Folder == "root" && d.Name == name).Bytes;
		}

		[Fact]
		public void APictureFromTheGalleryIsUploadedIntoTheFolder()
		{
			var screen = OpenForm();
			Assert.StartsWith("MainActivity: MenuFragment, DocumentAddFragment", screen);
			Assert.Contains("[btnUpload] Button \"Uploaden\" (disabled)", screen);
			Assert.Contains("dialog: [picker] gallery", Phone.Tap("btnSelectPicture"));
			// A picked picture alone leaves Upload disabled until a file name is typed.
			Assert.Contains("[btnUpload] Button \"Uploaden\" (disabled)", Phone.Pick(Photo));
			Assert.Contains("[btnUpload] Button \"Uploaden\"\n", Phone.Type("txtFilename", "bonnetje"));

			screen = Phone.Tap("btnUpload");
			// The typed name gets a .jpg extension, yet the stored bytes equal the PNG's, so the
			// image is uploaded unchanged.
			Assert.Contains("toast: bonnetje.jpg is geüpload.", Device.Events);
			Assert.Contains("#0: Stukken | Map\n        #1: bonnetje.jpg | 139 B\n        #2: offerte-2024.pdf", screen);
			Assert.Equal(File.ReadAllBytes(Photo), Uploaded("bonnetje.jpg"));

			Phone.Item("lstDossier", 1);
			// Opening the uploaded file downloads it into the phone's external Download folder.
			Assert.Equal(File.ReadAllBytes(Photo), File.ReadAllBytes(Path.Combine(DataFolder, "external", "files", "Download", "dordavia", "bonnetje.jpg")));
		}

		[Fact]
		public void APhotoFromTheCameraIsUploadedAsAPdfWithTheImage()
		{
			OpenForm();
			Assert.Contains("dialog: [picker] camera", Phone.Tap("btnTakePicture"));
			Phone.Pick(Photo);
			Assert.Contains("[rbPdf] RadioButton \"PDF\" (checked)", Phone.Tap("rbPdf"));
			Phone.Type("txtFilename", "scan");

			Assert.Contains("#2: scan.pdf", Phone.Tap("btnUpload"));
			// Latin1 maps each byte to one character, so the binary PDF can be searched as text.
			var pdf = Encoding.Latin1.GetString(Uploaded("scan.pdf"));
			var png = File.ReadAllBytes(Photo);
			Assert.StartsWith("%PDF-", pdf);
			// A PNG keeps its width and height as big-endian 32-bit integers at bytes 16 and 20 of
			// its header, which the PDF's image entry must repeat.
			Assert.Contains($"/Subtype /Image /Width {BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16))} /Height {BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))}", pdf);
		}

		[Fact]
		public void AFailedPdfUploadIsShownAndThePictureStaysForTheRetry()
		{
			OpenForm();
			Phone.Tap("btnSelectPicture");
			Phone.Pick(Photo);
			Phone.Tap("rbPdf");
			Phone.Type("txtFilename", "scan");
			// The root is made unwritable only after the form is filled, so the upload itself is
			// what fails.
			lock (Portal.State)
				Portal.State.Company(103).Folders.Single(f => f.Id == "root").Writable = false;

			Assert.Contains("dialog: [alert]  Uploaden mislukt: Geen uploadrecht", Phone.Tap("btnUpload"));
			Phone.Ok();
			lock (Portal.State)
				Portal.State.Company(103).Folders.Single(f => f.Id == "root").Writable = true;
			// The picture is still chosen after the failure, so switching to image and uploading
			// again needs no new pick.
			Phone.Tap("rbImage");
			Assert.Contains("#2: scan.jpg", Phone.Tap("btnUpload"));
			Assert.Equal(File.ReadAllBytes(Photo), Uploaded("scan.jpg"));
		}

		[Fact]
		public void ARefusedPermissionGivesTheAlert()
		{
			OpenForm();
			// Refused permissions make the picker raise the alert and leave Upload disabled.
			Device.GrantPermissions = false;
			var screen = Phone.Tap("btnSelectPicture");
			Assert.Contains("dialog: [alert] Geen toestemming Zonder toestemming kunt u geen foto toevoegen.", screen);
			Assert.Contains("[btnUpload] Button \"Uploaden\" (disabled)", Phone.Ok());
		}
	}
}
