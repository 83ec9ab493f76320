// Stand-in for the office portal's HTTP API (rest.php5): login, sessions, basic info, agreements, dossier, uploads, news and downloads, plus the SMS gateway (prints the codes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
	public static class Program
	{
		/// <summary>dotnet run --project stubs/PortalServer -- --port 5080 [--data folder]</summary>
		public static async Task Main(string[] args)
		{
			int port = 5080;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				if (args[i] == "--data") data = args[i + 1];
			}
			using var portal = Portal.Start(port, data);
			Console.WriteLine($"Portal stand-in listening on {portal.BaseUrl} (Ctrl-C stops it)");
			await portal.WaitForShutdownAsync();
		}
	}

	public class Portal : IDisposable
	{
		readonly WebApplication app;

		public string BaseUrl { get; private set; }
		public PortalState State { get; }
		public string LastSmsCode { get; private set; }

		Portal(WebApplication app, PortalState state)
		{
			this.app = app;
			State = state;
		}

		/// <summary>Starts the portal on http://127.0.0.1:{port}/ (0 picks a free port), seeded from dataFolder (default: Data beside the program).</summary>
		public static Portal Start(int port, string dataFolder = null)
		{
			// Uploads, agreement decisions, devices and sessions are held only in this in-memory
			// state and are never written back to the data folder. Each Start therefore begins
			// again from portal.json, and nothing survives a restart.
			var state = PortalState.Load(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "Data"));
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.WebHost.ConfigureKestrel(k =>
			{
				k.Limits.MaxRequestBodySize = null;
				// HTTP/1.1 only: the clients read the reason phrase.
				k.Listen(IPAddress.Loopback, port, l => l.Protocols = HttpProtocols.Http1);
			});
			var portal = new Portal(builder.Build(), state);
			portal.app.Map("/rest.php5", portal.Serve);
			portal.app.MapGet("/logos/{office:int}/logo.png", portal.ServeLogo);
			portal.app.StartAsync().GetAwaiter().GetResult();
			portal.BaseUrl = portal.app.Urls.First().TrimEnd('/') + "/";
			return portal;
		}

		public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

		public Task StopAsync() => app.StopAsync();

		public void Dispose()
		{
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
		}

		class Reply
		{
			public int Status = 200;
			public string Reason;
			public object Json;
			public byte[] Bytes;
			public string FileName;
		}

		static Reply Ok(object json) => new Reply { Json = json };

		static Reply Fail(int status, string reason) => new Reply { Status = status, Reason = reason, Json = new { error = reason } };

		async Task Serve(HttpContext context)
		{
			var p = new Dictionary<string, string>();
			foreach (var q in context.Request.Query) p[q.Key] = q.Value.ToString();
			var body = await new StreamReader(context.Request.Body, Encoding.UTF8).ReadToEndAsync();
			Reply reply;
			try
			{
				if (body.TrimStart().StartsWith("{"))
				{
					foreach (var field in JObject.Parse(body).Properties()) p.TryAdd(field.Name, field.Value.Type == JTokenType.String ? (string)field.Value : field.Value.ToString(Formatting.None));
				}
				else
				{
					foreach (var field in QueryHelpers.ParseQuery(body)) p.TryAdd(field.Key, field.Value.ToString());
				}
				var request = context.Request;
				lock (State) reply = Handle(p, $"{request.Scheme}://{request.Host}{request.PathBase}/");
			}
			catch (Exception e) when (e is FormatException || e is JsonException || e is ArgumentException)
			{
				reply = Fail(400, "Bad Request");
			}
			await Write(context, reply);
		}

		Task ServeLogo(HttpContext context, int office)
		{
			Office found;
			lock (State) found = State.Companies.Select(c => c.Office).FirstOrDefault(o => o.Id == office);
			return Write(context, found == null ? Fail(404, "Not Found") : new Reply { Bytes = found.LogoBytes, FileName = "logo.png" });
		}

		static async Task Write(HttpContext context, Reply reply)
		{
			var response = context.Response;
			response.StatusCode = reply.Status;
			if (reply.Reason != null) context.Features.Get<IHttpResponseFeature>().ReasonPhrase = reply.Reason;
			if (reply.Bytes != null)
			{
				var ascii = new string(reply.FileName.Select(ch => ch < 128 && ch >= 32 && ch != '"' ? ch : '_').ToArray());
				response.ContentType = MimeType(reply.FileName);
				response.Headers["Content-Disposition"] = $"attachment; filename=\"{ascii}\"";
				response.ContentLength = reply.Bytes.Length;
				await response.Body.WriteAsync(reply.Bytes);
				return;
			}
			response.ContentType = "application/json; charset=utf-8";
			await response.WriteAsync(JsonConvert.SerializeObject(reply.Json));
		}

		Reply Handle(Dictionary<string, string> p, string baseUrl)
		{
			string Get(string key) => p.TryGetValue(key, out var value) ? value : null;

			if (p.ContainsKey("logout"))
			{
				State.Sessions.Remove(Get("auth_token") ?? "");
				return Ok(new { });
			}
			if (p.ContainsKey("deletedevicelink"))
			{
				var id = Get("deletedevicelink");
				if (!State.Devices.Remove(id)) return Fail(404, "Device Not Found");
				foreach (var s in State.Sessions.Values.Where(s => s.DeviceId == id).ToList()) State.Sessions.Remove(s.Token);
				return Ok(new { });
			}
			var command = Get("command_id");
			if (command == null)
			{
				if (p.ContainsKey("access_code")) return SetPin(Get);
				if (p.ContainsKey("username") && p.ContainsKey("password")) return Credentials(Get);
				if (p.ContainsKey("pincode") && p.ContainsKey("unique_device_id")) return PinLogin(Get);
				return Fail(400, "Bad Request");
			}

			if (!State.Sessions.TryGetValue(Get("auth_token") ?? "", out var session)) return Fail(410, "Gone");
			var user = State.User(session.User);
			var wanted = Get("switch_to_company_id") ?? Get("set_active_company_id") ?? Get("company_id");
			if (wanted != null)
			{
				if (!int.TryParse(wanted, out var id) || !user.Companies.Contains(id)) return Fail(403, "Company Not Allowed");
				session.CompanyId = id;
			}
			var company = State.Company(session.CompanyId);
			var module = Get("set_active_module_id");
			if (module != null && module != "base" && module != "tools" && !company.Modules.Contains(module)) return Fail(403, "Module Not Available");

			switch (command)
			{
				case "baset90": return Ok(BasicInfo(user, company, baseUrl));
				case "eaat40": return Ok(Agreements(user, company, baseUrl));
				case "accorderen_doorvoeren": return Submit(Get, session, company);
				case "sendConfirmationSMSJSon":
					session.SmsCode = SendSms(user);
					return Ok(new { succes = "Er is een SMS verstuurd", message = "Er is een SMS verstuurd" });
				case "documentso10": return Folder(Get, company, baseUrl);
				case "listDocumentsForDossierOnline": return OnlineArchive(Get, company, baseUrl);
				case "uploadFiles": return Upload(Get, company);
				case "newso10": return Ok(News(company));
				case "getdoc": return Download(Get("doc"), user);
			}
			return Fail(400, "Unknown Command");
		}

		// ---- login ----

		Reply Credentials(Func<string, string> get)
		{
			var user = State.Users.FirstOrDefault(u => string.Equals(u.Username, get("username"), StringComparison.OrdinalIgnoreCase) && u.Password == get("password"));
			if (user == null) return Fail(403, "Inloggen mislukt");
			if (string.IsNullOrEmpty(get("unique_device_id"))) return Fail(400, "Device Id Missing");
			var code = RandomHex(8);
			State.AccessCodes[code] = new PendingLogin { Code = code, User = user.Username, DeviceId = get("unique_device_id"), SmsCode = user.SmsRequired ? SendSms(user) : null };
			return Ok(new { access_code = code, sms_required = user.SmsRequired });
		}

		Reply SetPin(Func<string, string> get)
		{
			if (!State.AccessCodes.TryGetValue(get("access_code") ?? "", out var pending) || pending.DeviceId != get("unique_device_id")) return Fail(403, "Toegangscode ongeldig");
			if (pending.SmsCode != null && pending.SmsCode != get("sms_code")) return Fail(403, "Onjuiste SMS-code");
			var pin = get("pincode");
			if (string.IsNullOrEmpty(pin)) return Fail(400, "Pincode ontbreekt");
			State.AccessCodes.Remove(pending.Code);
			State.Devices[pending.DeviceId] = new RegisteredDevice { Id = pending.DeviceId, User = pending.User, Pin = pin, Name = get("device_name") ?? "", AppIdentifier = get("app_identifier") };
			return Ok(new { auth_token = NewSession(pending.User, pending.DeviceId) });
		}

		Reply PinLogin(Func<string, string> get)
		{
			if (!State.Devices.TryGetValue(get("unique_device_id"), out var device)) return Fail(404, "Device Not Found");
			if (device.Pin != get("pincode")) return Fail(403, "Onjuiste pincode");
			return Ok(new { auth_token = NewSession(device.User, device.Id) });
		}

		string NewSession(string username, string deviceId)
		{
			var token = RandomHex(16);
			State.Sessions[token] = new Session { Token = token, User = username, DeviceId = deviceId, CompanyId = State.User(username).Companies[0] };
			return token;
		}

		/// <summary>The SMS gateway: makes a 5-digit code and "sends" it to the console.</summary>
		string SendSms(PortalUser user)
		{
			var code = RandomNumberGenerator.GetInt32(0, 100000).ToString("D5");
			// Unlike a real SMS gateway, which delivers the code only to the user's phone, this
			// stub does two things. It prints the code to the console, and it stores it in
			// LastSmsCode, so tests can read it back. That property holds whichever code was made
			// last, for any user and for login or confirmation alike: "12345" for one user is
			// overwritten by the next call.
			LastSmsCode = code;
			Console.WriteLine($"SMS to {user.Username}: {code}");
			return code;
		}

		static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

		// ---- basic info ----

		object BasicInfo(PortalUser user, PortalCompany company, string baseUrl)
		{
			var office = company.Office;
			return new
			{
				display_user_info = user.DisplayName,
				logo_location = $"{baseUrl}logos/{office.Id}/logo.png",
				company_id = company.Id,
				active_company_id = company.Id,
				active_company_name = company.Name,
				available_companies = user.Companies.Select(id => new { company_id = id, name = State.Company(id).Name }),
				module_access = company.Modules?.Select(m => new { module_id = m }),
				suboffice_name = office.Name,
				suboffice_address_line_1 = office.AddressLine1,
				suboffice_address_line_2 = office.AddressLine2,
				suboffice_email = office.Email,
				suboffice_twitter_account = "",
				suboffice_url = office.Url,
				suboffice_phone = office.Phone,
				suboffice_lat = office.Lat,
				suboffice_lng = office.Lng,
				hubname = "",
				hubendpoint = ""
			};
		}

		// ---- agreements ----

		object Agreements(PortalUser user, PortalCompany company, string baseUrl)
		{
			var others = user.Companies.Where(id => id != company.Id).Select(State.Company)
				.Where(c => c.Modules.Contains("eaa") && c.Agreements.Any(a => a.Status == "open"))
				.Select(c => new { company_id = c.Id, company_name = c.Name, ea_number = c.Agreements.Count(a => a.Status == "open") });
			return new
			{
				approval_test = "",
				confirmation_method = company.ConfirmationMethod,
				disable_deponeren = "0",
				other_companies_with_eas = others,
				eas = company.Agreements.Where(a => a.Status == "open").Select(a => AgreementJson(company, a, baseUrl))
			};
		}

		object AgreementJson(PortalCompany company, Agreement a, string baseUrl)
		{
			Document Doc(string id) => company.Documents.FirstOrDefault(d => d.Id == id);
			var document = Doc(a.Document);
			var report = Doc(a.Report);
			var notulen = Doc(a.Notulen);
			return new Dictionary<string, object>
			{
				["ea_id"] = a.Id,
				["bedrijf_id"] = company.Id.ToString(),
				["companyName"] = company.Name,
				["kantoor_id"] = company.Office.Id.ToString(),
				["type"] = a.Type,
				["typename"] = a.Typename,
				["typeDescription"] = a.TypeDescription,
				["jaar"] = a.Jaar,
				["periode"] = a.Periode,
				["bestandsnaam"] = document?.Name,
				["bestandsgrootte"] = document?.Bytes.Length.ToString() ?? "",
				["mime_type"] = document == null ? "" : MimeType(document.Name),
				["bestand_uri"] = DocUri(baseUrl, document),
				["status"] = a.Status,
				["betalingskenmerk"] = a.Betalingskenmerk ?? "",
				["geplaatst_op"] = Unix(a.PlacedOn),
				["geplaatst_door_naam"] = a.PlacedBy,
				["geplaatst_notitie"] = a.Note ?? "",
				["geplaatst_voor_client"] = company.Name,
				["deadline_datum"] = a.Deadline ?? "",
				["format"] = a.Format,
				["html_report_filename"] = report?.Name ?? "",
				["render_uri"] = DocUri(baseUrl, report),
				["notulen_bestandsnaam"] = notulen?.Name ?? "",
				["notulen_uri"] = DocUri(baseUrl, notulen),
				["status_jaarrekening"] = "",
				["viewed_by_user"] = a.Viewed,
				["isLast"] = true,
				["documentNeedsSigning"] = a.NeedsSigning,
				["jaarrekening_jaar_geleden"] = a.Type == "7" && int.TryParse(a.Jaar, out var year) ? DateTime.Now.Year - year : 0
			};
		}

		/// <summary>Records the approvals, rejections, remarks and annual-report fields once the PIN or SMS code checks out; all or nothing.</summary>
		Reply Submit(Func<string, string> get, Session session, PortalCompany company)
		{
			var bySms = string.Equals(company.ConfirmationMethod, "sms", StringComparison.OrdinalIgnoreCase);
			var code = get("pincode") ?? "";
			var valid = bySms
				? session.SmsCode != null && session.SmsCode == code
				: State.Devices.TryGetValue(session.DeviceId, out var device) && device.Pin == code;
			if (!valid) return Ok(new { error = bySms ? "Onjuiste SMS-code" : "Onjuiste pincode" });

			var remarks = string.IsNullOrEmpty(get("remarks")) ? new JObject() : JObject.Parse(get("remarks"));
			var decisions = new List<(Agreement Agreement, string Status, DateTime? Date)>();
			foreach (var status in new[] { "approved", "rejected" })
			{
				if (string.IsNullOrEmpty(get(status))) continue;
				foreach (var field in JObject.Parse(get(status)).Properties())
				{
					var a = company.Agreements.FirstOrDefault(x => "ea" + x.Id == field.Name && x.Status == "open");
					if (a == null) return Ok(new { error = $"Document {field.Name} niet gevonden of al verwerkt" });
					if (status == "approved" && a.NeedsSigning) return Ok(new { error = $"Document {field.Name} moet op het portaal ondertekend worden" });
					DateTime? date = null;
					if (int.TryParse(get($"vaststelling_{a.Id}_Year"), out var y) && int.TryParse(get($"vaststelling_{a.Id}_Month"), out var m) && int.TryParse(get($"vaststelling_{a.Id}_Day"), out var d)) date = new DateTime(y, m, d);
					decisions.Add((a, status, date));
				}
			}
			if (decisions.Count == 0) return Ok(new { error = "Geen documenten om te verwerken" });

			foreach (var (a, status, date) in decisions)
			{
				a.Status = status;
				a.Remark = (string)remarks["ea" + a.Id];
				a.ProcessedOn = DateTime.Now;
				if (get("eaa_vastgesteld_" + a.Id) != null) a.Established = get("eaa_vastgesteld_" + a.Id) == "1";
				a.EstablishDate = date ?? a.EstablishDate;
				a.Bank = get("rp_receiving_bank") ?? a.Bank;
			}
			if (bySms) session.SmsCode = null;
			return Ok(new { message = $"{decisions.Count} document(en) verwerkt" });
		}

		// ---- dossier ----

		Reply Folder(Func<string, string> get, PortalCompany company, string baseUrl)
		{
			var folderId = string.IsNullOrEmpty(get("show_folder")) ? "root" : get("show_folder");
			var folder = company.Folders.FirstOrDefault(f => f.Id == folderId);
			if (folder == null) return Fail(404, "Folder Not Found");
			var items = new List<(string Name, DateTime Date, object Json)>();
			foreach (var f in company.Folders.Where(f => f.Parent == folder.Id))
			{
				items.Add((f.Name, f.Date, new { type = "_Folder", name = f.Name, folder_id = f.Id, size = "", writable = f.Writable ? "1" : "0", date = Unix(f.Date), getdoc_uri = "", company_id = company.Id }));
			}
			foreach (var a in company.Archives.Where(a => a.Folder == folder.Id))
			{
				var size = company.Documents.Where(d => d.Folder == a.Id).Sum(d => d.Bytes.Length);
				items.Add((a.Name, a.Date, new { type = "_DossierOnline", name = a.Name, folder_id = a.Id, size = Size(size), writable = "0", date = Unix(a.Date), getdoc_uri = "", company_id = company.Id }));
			}
			foreach (var d in company.Documents.Where(d => d.Folder == folder.Id))
			{
				items.Add((d.Name, d.Date, new { type = FileType(d.Name), name = d.Name, visible_name = d.Name, folder_id = folder.Id, size = Size(d.Bytes.Length), writable = folder.Writable ? "1" : "0", date = Unix(d.Date), getdoc_uri = DocUri(baseUrl, d), file_id = d.Id, company_id = company.Id }));
			}
			var byName = StringComparer.OrdinalIgnoreCase;
			var sorted = get("sortOrder") switch
			{
				"docname_desc" => items.OrderByDescending(i => i.Name, byName),
				"docdate_desc" => items.OrderByDescending(i => i.Date).ThenBy(i => i.Name, byName),
				"docdate_asc" => items.OrderBy(i => i.Date).ThenBy(i => i.Name, byName),
				_ => items.OrderBy(i => i.Name, byName)
			};
			return Ok(new { current_folder_id = folder.Id, parent_folder_id = folder.Parent ?? "", uploadright = folder.Writable, folder_content_array = sorted.Select(i => i.Json) });
		}

		/// <summary>file_url names the archive: the MD5 (hex) of its name for "ed_" ids, else the Base64 of its name.</summary>
		Reply OnlineArchive(Func<string, string> get, PortalCompany company, string baseUrl)
		{
			var archive = company.Archives.FirstOrDefault(a => a.Id == get("folder_id"));
			if (archive == null) return Fail(404, "Dossier Not Found");
			var name = Encoding.UTF8.GetBytes(archive.Name);
			var expected = archive.Id.StartsWith("ed_") ? Convert.ToHexString(MD5.HashData(name)).ToLowerInvariant() : Convert.ToBase64String(name);
			if (get("file_url") != expected) return Fail(404, "Dossier Not Found");
			return Ok(new
			{
				metadata = archive.Metadata.Select(m => new { key = m.Key, value = m.Value }),
				files = company.Documents.Where(d => d.Folder == archive.Id).OrderBy(d => d.Name)
					.Select(d => new { type = FileType(d.Name), name = d.Name, getdoc_uri = DocUri(baseUrl, d), comment = "0", dossieronline = "1", ea_id = d.EaId, specialtype = "" })
			});
		}

		Reply Upload(Func<string, string> get, PortalCompany company)
		{
			var folder = company.Folders.FirstOrDefault(f => f.Id == get("current_folder_id"));
			if (folder == null) return Fail(404, "Folder Not Found");
			if (!folder.Writable) return Fail(403, "Geen uploadrecht");
			var name = Path.GetFileName(get("file_name") ?? "");
			var bytes = Convert.FromBase64String(get("base64filecontent") ?? "");
			if (name.Length == 0 || bytes.Length == 0) return Fail(400, "Bestand ontbreekt");
			company.Documents.Add(new Document { Id = "u" + RandomHex(4), Folder = folder.Id, Name = name, Date = DateTime.Now, Bytes = bytes });
			return Ok(new { message = "Bestand geupload" });
		}

		/// <summary>Any document of the user's companies; downloading an agreement's file marks the agreement viewed.</summary>
		Reply Download(string id, PortalUser user)
		{
			foreach (var company in user.Companies.Select(State.Company))
			{
				var document = company.Documents.FirstOrDefault(d => d.Id == id);
				if (document == null) continue;
				foreach (var a in company.Agreements.Where(a => a.Document == id || a.Report == id || a.Notulen == id)) a.Viewed = true;
				return new Reply { Bytes = document.Bytes, FileName = document.Name };
			}
			return Fail(404, "Document Not Found");
		}

		// ---- news ----

		object News(PortalCompany company)
		{
			return State.News.OrderByDescending(n => n.Published).Select(n => new
			{
				article_id = n.Id,
				office_id = company.Office.Id.ToString(),
				title = n.Title,
				introduction = n.Introduction,
				content = n.Content,
				image = n.Image,
				image_type = Path.GetExtension(n.Image ?? "").TrimStart('.'),
				publication_date = n.Published.ToString("yyyy-MM-dd HH:mm:ss"),
				order_publication_date = n.Published.ToString("yyyy-MM-dd HH:mm:ss"),
				office_name = company.Office.Name,
				category_id = n.Category,
				source = "kantoor"
			});
		}

		// ---- helpers ----

		static string DocUri(string baseUrl, Document document) => document == null ? "" : $"{baseUrl}rest.php5?command_id=getdoc&doc={document.Id}";

		static long Unix(DateTime date) => (long)(date - new DateTime(1970, 1, 1)).TotalSeconds;

		static string Size(long bytes) => bytes < 1024 ? $"{bytes} B" : $"{(bytes + 1023) / 1024} kB";

		static string FileType(string name) => Path.GetExtension(name).TrimStart('.').ToUpperInvariant();

		static string MimeType(string name) => Path.GetExtension(name).ToLowerInvariant() switch
		{
			".pdf" => "application/pdf",
			".txt" => "text/plain; charset=utf-8",
			".png" => "image/png",
			".jpg" or ".jpeg" => "image/jpeg",
			".xbrl" or ".xml" => "application/xml",
			".zip" => "application/zip",
			_ => "application/octet-stream"
		};
	}
}
