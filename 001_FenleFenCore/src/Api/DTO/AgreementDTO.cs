/*
 * Holds one agreement as Json.NET reads it from the server's field names, plus local state and
 * display text. Only members marked JsonProperty take part in serialization, so IsApproved,
 * IsRejected and Remark are set in code only. PeriodeText looks up the numeric Periode in a table
 * built on first use and joins the result with Jaar. DisplayName and ApprovedText build labels
 * from these fields.
 */
using System;
using System.Collections.Generic;
using FenleFen.Core.Helpers;
using Newtonsoft.Json;

namespace FenleFen.Core.Api.DTO
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AgreementDTO
	{
		[JsonProperty("ea_id")]
		public string Id { get; set; }

		[JsonProperty("bedrijf_id")]
		public string CompanyId { get; set; }

		[JsonProperty("companyName")]
		public string CompanyName { get; set; }

		[JsonProperty("kantoor_id")]
		public string OfficeId { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		/// <summary>
		/// True only for the exact string "7"; "07" or " 7" do not match.
		/// </summary>
		[JsonIgnore]
		public bool IsAnnualXBRLReport => Type == "7";

		[JsonProperty("typename")]
		public string Typename { get; set; }

		/// <summary>
		/// Typed as object, so Json.NET keeps a scalar as its primitive value and an object or
		/// array as a token tree.
		/// </summary>
		[JsonProperty("mosstype")]
		public object Mosstype { get; set; }

		[JsonProperty("jaar")]
		public string Jaar { get; set; }

		/// <summary>
		/// Ignore lets a JSON null skip this int and leave it at 0. Since 0 is not a key in
		/// Periodes, PeriodeText then shows only Jaar.
		/// </summary>
		[JsonProperty("periode", NullValueHandling = NullValueHandling.Ignore)]
		public int Periode { get; set; }

		[JsonProperty("bestandsnaam")]
		public string Filename { get; set; }

		[JsonProperty("bestandsgrootte")]
		public string Filesize { get; set; }

		[JsonProperty("mime_type")]
		public string MimeType { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("external_status")]
		public object ExternalStatus { get; set; }

		[JsonProperty("vervangt_ea_id")]
		public string VervangtEaId { get; set; }

		[JsonProperty("versie")]
		public string Versie { get; set; }

		[JsonProperty("betalingskenmerk")]
		public string Betalingskenmerk { get; set; }

		[JsonProperty("accorderingsrapport_alleen_naar_plaatser")]
		public string AccorderingsrapportAlleenNaarPlaatser { get; set; }

		[JsonProperty("geplaatst_op")]
		[JsonConverter(typeof(UnixDateTimeConverter))]
		public DateTime? GeplaatstOp { get; set; }

		[JsonProperty("geplaatst_door_user_id")]
		public string GeplaatstDoorUserId { get; set; }

		[JsonProperty("geplaatst_door_naam")]
		public string GeplaatstDoorNaam { get; set; }

		[JsonProperty("geplaatst_door_email")]
		public string GeplaatstDoorEmail { get; set; }

		[JsonProperty("geplaatst_door_kantoor")]
		public string GeplaatstDoorKantoor { get; set; }

		[JsonProperty("geplaatst_door_ip")]
		public string GeplaatstDoorIp { get; set; }

		[JsonProperty("geplaatst_notitie")]
		public string GeplaatstNotitie { get; set; }

		[JsonProperty("geplaatst_hash_bestand")]
		public string GeplaatstHashBestand { get; set; }

		[JsonProperty("geplaatst_voor_client")]
		public string GeplaatstVoorClient { get; set; }

		/// <summary>
		/// Kept as raw text, unlike GeplaatstOp, which goes through UnixDateTimeConverter into a
		/// nullable DateTime.
		/// </summary>
		[JsonProperty("laatste_wijziging_op")]
		public string LaatsteWijzigingOp { get; set; }

		[JsonProperty("laatste_wijziging_door_user_id")]
		public string LaatsteWijzigingDoorUserId { get; set; }

		[JsonProperty("laatste_wijziging_door_naam")]
		public string LaatsteWijzigingDoorNaam { get; set; }

		[JsonProperty("laatste_wijziging_door_email")]
		public string LaatsteWijzigingDoorEmail { get; set; }

		[JsonProperty("laatste_wijziging_door_kantoor")]
		public string LaatsteWijzigingDoorKantoor { get; set; }

		[JsonProperty("laatste_wijziging_door_ip")]
		public string LaatsteWijzigingDoorIp { get; set; }

		[JsonProperty("deadline_datum")]
		public string DeadlineDatum { get; set; }

		[JsonProperty("send_email_reminder")]
		public string SendEmailReminder { get; set; }

		[JsonProperty("send_sms_reminder")]
		public string SendSmsReminder { get; set; }

		[JsonProperty("send_notification")]
		public string SendNotification { get; set; }

		[JsonProperty("send_notification_comment")]
		public string SendNotificationComment { get; set; }

		[JsonProperty("laatste_notificatie_op")]
		public string LaatsteNotificatieOp { get; set; }

		[JsonProperty("laatste_notificatie_door_user_id")]
		public string LaatsteNotificatieDoorUserId { get; set; }

		[JsonProperty("laatste_notificatie_door_naam")]
		public string LaatsteNotificatieDoorNaam { get; set; }

		[JsonProperty("laatste_notificatie_door_kantoor")]
		public string LaatsteNotificatieDoorKantoor { get; set; }

		[JsonProperty("laatste_notificatie_op_email")]
		public string LaatsteNotificatieOpEmail { get; set; }

		[JsonProperty("verwerkt_op")]
		public string VerwerktOp { get; set; }

		[JsonProperty("verwerkt_door_user_id")]
		public string VerwerktDoorUserId { get; set; }

		[JsonProperty("verwerkt_door_naam")]
		public object VerwerktDoorNaam { get; set; }

		[JsonProperty("verwerkt_door_email")]
		public object VerwerktDoorEmail { get; set; }

		[JsonProperty("verwerkt_door_kantoor")]
		public object VerwerktDoorKantoor { get; set; }

		[JsonProperty("verwerkt_door_ip")]
		public object VerwerktDoorIp { get; set; }

		[JsonProperty("hash_type")]
		public string HashType { get; set; }

		[JsonProperty("jaarrekening_periode_begin")]
		public string JaarrekeningPeriodeBegin { get; set; }

		[JsonProperty("jaarrekening_periode_eind")]
		public string JaarrekeningPeriodeEind { get; set; }

		[JsonProperty("plaats_jaarverslag")]
		public string PlaatsJaarverslag { get; set; }

		[JsonProperty("status_jaarrekening")]
		public string StatusJaarrekening { get; set; }

		[JsonProperty("datum_vaststelling")]
		public object DatumVaststelling { get; set; }

		[JsonProperty("deponeren")]
		public string Deponeren { get; set; }

		[JsonProperty("gedeponeerd_door")]
		public object GedeponeerdDoor { get; set; }

		[JsonProperty("kvk_id")]
		public string KvkId { get; set; }

		[JsonProperty("gewenste_datum_deponering")]
		public object GewensteDatumDeponering { get; set; }

		[JsonProperty("handmatig_gedeponeerd")]
		public string HandmatigGedeponeerd { get; set; }

		[JsonProperty("deponeren_certificate")]
		public object DeponerenCertificate { get; set; }

		[JsonProperty("deponeren_certificate_pass")]
		public object DeponerenCertificatePass { get; set; }

		[JsonProperty("deponeren_service_type")]
		public object DeponerenServiceType { get; set; }

		[JsonProperty("rp_bank")]
		public string RpBank { get; set; }

		[JsonProperty("notulen_bestandsnaam")]
		public string NotulenBestandsnaam { get; set; }

		[JsonProperty("notulen_bestandsgrootte")]
		public string NotulenBestandsgrootte { get; set; }

		[JsonProperty("notulen_mime_type")]
		public string NotulenMimeType { get; set; }

		[JsonProperty("notulen_geplaatst_hash_bestand")]
		public string NotulenGeplaatstHashBestand { get; set; }

		[JsonProperty("verklaring_filename")]
		public object VerklaringFilename { get; set; }

		[JsonProperty("verklaring_filesize")]
		public object VerklaringFilesize { get; set; }

		[JsonProperty("handtekening_filename")]
		public object HandtekeningFilename { get; set; }

		[JsonProperty("handtekening_filesize")]
		public object HandtekeningFilesize { get; set; }

		[JsonProperty("handtekening_hash")]
		public object HandtekeningHash { get; set; }

		[JsonProperty("verklaring_hash")]
		public object VerklaringHash { get; set; }

		[JsonProperty("format")]
		public string Format { get; set; }

		[JsonProperty("html_report_filename")]
		public string HtmlReportFilename { get; set; }

		[JsonProperty("html_report_hash")]
		public string HtmlReportHash { get; set; }

		[JsonProperty("html_report_filesize")]
		public string HtmlReportFilesize { get; set; }

		[JsonProperty("html_report_mimetype")]
		public string HtmlReportMimetype { get; set; }

		[JsonProperty("external_id")]
		public string ExternalId { get; set; }

		[JsonProperty("source", NullValueHandling = NullValueHandling.Ignore)]
		public string Source { get; set; }

		[JsonProperty("soap_sending_software")]
		public string SoapSendingSoftware { get; set; }

		[JsonProperty("soap_sending_software_version")]
		public string SoapSendingSoftwareVersion { get; set; }

		[JsonProperty("kvknummer")]
		public object Kvknummer { get; set; }

		[JsonProperty("xbrl_val_ren")]
		public string XbrlValRen { get; set; }

		[JsonProperty("authorize_date")]
		public object AuthorizeDate { get; set; }

		[JsonProperty("authorize_user_id")]
		public object AuthorizeUserId { get; set; }

		[JsonProperty("authorize_name")]
		public object AuthorizeName { get; set; }

		[JsonProperty("authorize_mobilephone")]
		public object AuthorizeMobilephone { get; set; }

		[JsonProperty("repealed_date")]
		public object RepealedDate { get; set; }

		[JsonProperty("repealed_user_id")]
		public object RepealedUserId { get; set; }

		[JsonProperty("repealed_name")]
		public object RepealedName { get; set; }

		[JsonProperty("repealed_email")]
		public object RepealedEmail { get; set; }

		[JsonProperty("repealed_office")]
		public object RepealedOffice { get; set; }

		[JsonProperty("jaarrekening_type")]
		public string JaarrekeningType { get; set; }

		[JsonProperty("send_to_external_apps")]
		public string SendToExternalApps { get; set; }

		/// <summary>
		/// Plain bools expect true or false in the JSON, because a null cannot be assigned to a
		/// non-nullable bool.
		/// </summary>
		[JsonProperty("viewed_by_user")]
		public bool ViewedByUser { get; set; }

		[JsonProperty("isLast")]
		public bool IsLast { get; set; }

		/// <summary>
		/// Comes from the server, whereas IsApproved below is set only in code; both are nullable
		/// dates.
		/// </summary>
		[JsonProperty("already_approved")]
		[JsonConverter(typeof(UnixDateTimeConverter))]
		public DateTime? AlreadyApproved { get; set; }

		[JsonProperty("datum_vastelling_changed")]
		public object DatumVastellingChanged { get; set; }

		[JsonProperty("who_changed_datum_vastelling")]
		public object WhoChangedDatumVastelling { get; set; }

		/// <summary>
		/// An int like Periode but without Ignore, so the JSON must hold a number here.
		/// </summary>
		[JsonProperty("jaarrekening_jaar_geleden")]
		public int JaarrekeningJaarGeleden { get; set; }

		[JsonProperty("bestand_uri")]
		public string BestandUri { get; set; }

		[JsonProperty("render_uri")]
		public string RenderUri { get; set; }

		[JsonProperty("notulen_uri")]
		public string NotulenUri { get; set; }

		[JsonProperty("typeDescription")]
		public string TypeDescription { get; set; }

		[JsonProperty("documentNeedsSigning")]
		public bool DocumentNeedsSigning { get; set; }

		/// <summary>
		/// Starts as a boxed false. With Ignore, a JSON null keeps that false, while any other
		/// token replaces it, so the value can be a bool, string or number.
		/// </summary>
		[JsonProperty("fiscalnumber", NullValueHandling = NullValueHandling.Ignore)]
		public object Fiscalnumber { get; set; } = false;

		/// <summary>
		/// TypeDescription "T1" with PeriodeText "2e kwartaal J" gives "T1 2e kwartaal J". A null
		/// TypeDescription leaves a leading space.
		/// </summary>
		public string DisplayName => $"{TypeDescription} {PeriodeText}";

		/// <summary>
		/// Local approval stamp; together with IsRejected it drives ApprovedText.
		/// </summary>
		public DateTime? IsApproved { get; set; }

		public DateTime? IsRejected { get; set; }

		public string Remark { get; set; }

		/// <summary>
		/// Approval takes precedence: when both dates are set the text is "Goedgekeurd", and when
		/// neither is set the result is an empty string, not null.
		/// </summary>
		public string ApprovedText
		{
			get
			{
				if (IsApproved.HasValue)
				{
					return "Goedgekeurd";
				}

				if (IsRejected.HasValue)
				{
					return "Afgekeurd";
				}

				return "";
			}
		}

		/// <summary>
		/// GetExtension keeps the dot, so "Scan.PDF" gives ".pdf". A name without an extension
		/// gives an empty string, and a null Filename gives null.
		/// </summary>
		public string Extension => System.IO.Path.GetExtension(this.Filename)?.ToLower();

		/// <summary>
		/// Filled on the first read of Periodes and reused by this instance afterwards.
		/// </summary>
		private Dictionary<int, string> periodes;

		/// <summary>
		/// Periode 22 with Jaar "J" gives "2e kwartaal J". Any code not in the table, such as 0 or
		/// 95, gives Jaar alone.
		/// </summary>
		public string PeriodeText
		{
			get
			{
				if (!Periodes.ContainsKey(Periode))
				{
					return Jaar;
				}

				return $"{Periodes[Periode]} {Jaar}";
			}
		}

		/// <summary>
		/// Keys fall into ranges: 1-12 months, 21-24 quarters, 31-32 half years, 40 the whole year,
		/// 51-63 four-week periods, 71-94 multi-month spans, and 101-152 weeks added below.
		/// </summary>
		public Dictionary<int, string> Periodes
		{
			get
			{
				if (periodes == null)
				{
					periodes = new Dictionary<int, string>
					{
						{ 1, "januari" },
						{ 2, "februari" },
						{ 3, "maart" },
						{ 4, "april" },
						{ 5, "mei" },
						{ 6, "juni" },
						{ 7, "juli" },
						{ 8, "augustus" },
						{ 9, "september" },
						{ 10, "oktober" },
						{ 11, "november" },
						{ 12, "december" },
						{ 21, "1e kwartaal" },
						{ 22, "2e kwartaal" },
						{ 23, "3e kwartaal" },
						{ 24, "4e kwartaal" },
						{ 31, "1e halfjaar" },
						{ 32, "2e halfjaar" },
						{ 40, "heel jaar" },
						{ 51, "Wk 1-4 (per. 1)" },
						{ 52, "Wk 5-8 (per. 2)" },
						{ 53, "Wk 9-12 (per. 3)" },
						{ 54, "Wk 13-16 (per. 4)" },
						{ 55, "Wk 17-20 (per. 5)" },
						{ 56, "Wk 21-24 (per. 6)" },
						{ 57, "Wk 25-28 (per. 7)" },
						{ 58, "Wk 29-32 (per. 8)" },
						{ 59, "Wk 33-36 (per. 9)" },
						{ 60, "Wk 37-40 (per. 10)" },
						{ 61, "Wk 41-44 (per. 11)" },
						{ 62, "Wk 45-48 (per. 12)" },
						{ 63, "Wk 49-52/53 (per. 13)" },
						{ 71, "februari-april" },
						{ 72, "mei-juli" },
						{ 73, "augustus-oktober" },
						{ 74, "november-januari" },
						{ 81, "maart-mei" },
						{ 82, "juni-augustus" },
						{ 83, "september-november" },
						{ 84, "december-februari" },
						{ 91, "januari/februari" },
						{ 92, "april/mei" },
						{ 93, "juli/augustus" },
						{ 94, "oktober/november" }
					};

					// Adds keys 101 to 152 as "Week 1" to "Week 52". These lie above the highest
					// literal key, 94, so Add never meets a duplicate. Week 53 (key 153) has no
					// entry, so it falls back to Jaar alone.
					for (int i = 1; i <= 52; i++)
					{
						periodes.Add(100 + i, $"Week {i}");
					}
				}

				return periodes;
			}
		}
	}
}
