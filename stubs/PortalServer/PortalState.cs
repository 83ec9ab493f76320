// Stand-in for the office portal's HTTP API (rest.php5): the portal's data (users, companies, dossiers, agreements, news, devices, sessions), seeded from Data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace PortalServer
{
	/// <summary>
	/// Everything the portal knows. Seeded from portal.json; the login and session tables fill at run time.
	/// The server locks on this object while it handles a request; tests that change it should do the same.
	/// </summary>
	public class PortalState
	{
		public List<PortalUser> Users { get; set; } = new List<PortalUser>();
		public List<PortalCompany> Companies { get; set; } = new List<PortalCompany>();
		public List<NewsItem> News { get; set; } = new List<NewsItem>();

		/// <summary>Access codes handed out at credential login, waiting for a PIN.</summary>
		public Dictionary<string, PendingLogin> AccessCodes { get; } = new Dictionary<string, PendingLogin>();

		/// <summary>Registered devices by unique_device_id.</summary>
		public Dictionary<string, RegisteredDevice> Devices { get; } = new Dictionary<string, RegisteredDevice>();

		/// <summary>Sessions by auth_token.</summary>
		public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>();

		public PortalUser User(string username) => Users.First(u => u.Username == username);

		public PortalCompany Company(int id) => Companies.First(c => c.Id == id);

		public static PortalState Load(string dataFolder)
		{
			var state = JsonConvert.DeserializeObject<PortalState>(File.ReadAllText(Path.Combine(dataFolder, "portal.json")));
			var documents = Path.Combine(dataFolder, "documents");
			foreach (var company in state.Companies)
			{
				company.Office.LogoBytes = File.ReadAllBytes(Path.Combine(documents, company.Office.Logo));
				foreach (var document in company.Documents)
				{
					document.Bytes = File.ReadAllBytes(Path.Combine(documents, document.Source));
				}
			}
			return state;
		}
	}

	public class PortalUser
	{
		public string Username { get; set; }
		public string Password { get; set; }
		public string DisplayName { get; set; }
		public string Mobile { get; set; }
		public bool SmsRequired { get; set; }
		public List<int> Companies { get; set; } = new List<int>();
	}

	public class PortalCompany
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public List<string> Modules { get; set; } = new List<string>();
		/// <summary>"pin" or "sms": how the user confirms submitted agreements.</summary>
		public string ConfirmationMethod { get; set; }
		public Office Office { get; set; }
		/// <summary>The dossier's folders; the top one has id "root".</summary>
		public List<Folder> Folders { get; set; } = new List<Folder>();
		public List<Archive> Archives { get; set; } = new List<Archive>();
		/// <summary>Dossier files (Folder = folder or archive id) and agreement files (Folder = null).</summary>
		public List<Document> Documents { get; set; } = new List<Document>();
		public List<Agreement> Agreements { get; set; } = new List<Agreement>();
	}

	public class Office
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
		public string Url { get; set; }
		public string Lat { get; set; }
		public string Lng { get; set; }
		public string Logo { get; set; }
		[JsonIgnore]
		public byte[] LogoBytes { get; set; }
	}

	public class Folder
	{
		public string Id { get; set; }
		public string Parent { get; set; }
		public string Name { get; set; }
		public bool Writable { get; set; }
		public DateTime Date { get; set; }
	}

	/// <summary>An online dossier archive ("_DossierOnline"): metadata plus the documents whose Folder is its id.</summary>
	public class Archive
	{
		public string Id { get; set; }
		public string Folder { get; set; }
		public string Name { get; set; }
		public DateTime Date { get; set; }
		public List<MetadataEntry> Metadata { get; set; } = new List<MetadataEntry>();
	}

	public class MetadataEntry
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}

	public class Document
	{
		public string Id { get; set; }
		public string Folder { get; set; }
		public string Name { get; set; }
		public string Source { get; set; }
		public DateTime Date { get; set; }
		public int EaId { get; set; }
		[JsonIgnore]
		public byte[] Bytes { get; set; }
	}

	public class Agreement
	{
		public string Id { get; set; }
		public string Type { get; set; }
		public string Typename { get; set; }
		public string TypeDescription { get; set; }
		public string Jaar { get; set; }
		public int Periode { get; set; }
		public string Format { get; set; }
		/// <summary>Document ids of the main file, the rendered report and the minutes (may be null).</summary>
		public string Document { get; set; }
		public string Report { get; set; }
		public string Notulen { get; set; }
		public DateTime PlacedOn { get; set; }
		public string PlacedBy { get; set; }
		public string Note { get; set; }
		public string Betalingskenmerk { get; set; }
		public string Deadline { get; set; }
		public bool NeedsSigning { get; set; }
		/// <summary>Set once one of its files has been downloaded.</summary>
		public bool Viewed { get; set; }
		/// <summary>"open", "approved" or "rejected"; only open ones are listed.</summary>
		public string Status { get; set; } = "open";
		public string Remark { get; set; }
		public bool? Established { get; set; }
		public DateTime? EstablishDate { get; set; }
		public string Bank { get; set; }
		public DateTime? ProcessedOn { get; set; }
	}

	public class NewsItem
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public string Introduction { get; set; }
		public string Content { get; set; }
		public string Image { get; set; }
		public DateTime Published { get; set; }
		public string Category { get; set; }
	}

	public class PendingLogin
	{
		public string Code { get; set; }
		public string User { get; set; }
		public string DeviceId { get; set; }
		/// <summary>The SMS code the user must give with the PIN; null when the user needs none.</summary>
		public string SmsCode { get; set; }
	}

	public class RegisteredDevice
	{
		public string Id { get; set; }
		public string User { get; set; }
		public string Pin { get; set; }
		public string Name { get; set; }
		public string AppIdentifier { get; set; }
	}

	public class Session
	{
		public string Token { get; set; }
		public string User { get; set; }
		public string DeviceId { get; set; }
		public int CompanyId { get; set; }
		/// <summary>The last confirmation SMS code sent for submitting agreements.</summary>
		public string SmsCode { get; set; }
	}
}
