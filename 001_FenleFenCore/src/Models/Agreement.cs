/*
 * Holds one agreement record for JSON exchange. Every public property is serialized unless it is
 * marked otherwise, and a few display values are computed from the stored fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptOut)]
	public class Agreement
	{
		public string Id { get; set; }
		public string CompanyId { get; set; }

		public string CompanyName { get; set; }

		public string OfficeId { get; set; }

		public string Type { get; set; }

		public bool ViewedByUser { get; set; }

		public string Typename { get; set; }

		public string TypeDescription { get; set; }

		public string Jaar { get; set; }

		public int Periode { get; set; }

		public string Version { get; set; }

		public string Betalingskenmerk { get; set; }

		public DateTime? GeplaatstOp { get; set; }

		public string GeplaatstNotitie { get; set; }

		public string GeplaatstVoorClient { get; set; }

		public string DeadlineDatum { get; set; }

		public string VerwerktOp { get; set; }

		public string Format { get; set; }

		public string ExternalId { get; set; }

		/// <summary>
		/// Source is left out of the written JSON when it is null, and a JSON null does not
		/// overwrite it.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string Source { get; set; }

		public object Kvknummer { get; set; }

		public bool IsLast { get; set; }

		public DateTime? AlreadyApproved { get; set; }

		/// <summary>
		/// Joins TypeDescription and PeriodeText with one space, and a null part becomes empty
		/// text. For example, TypeDescription "X" with a null PeriodeText gives "X " with a
		/// trailing space.
		/// </summary>
		public string DisplayName => $"{TypeDescription} {PeriodeText}";

		public string PeriodeText { get; set; }

		public AgreementStatus ApprovalStatus { get; set; }

		public DateTime? ApprovalStatusChanged { get; set; }

		public string Remark { get; set; }

		/// <summary>
		/// Kept out of JSON because it is derived from ApprovalStatus. It returns a fixed label for
		/// Approved or Rejected and an empty string for any other status.
		/// </summary>
		[JsonIgnore]
		public string ApprovedText
		{
			get
			{
				if (ApprovalStatus == AgreementStatus.Approved)
				{
					return "Goedgekeurd";
				}
				if (ApprovalStatus == AgreementStatus.Rejected)
				{
					return "Afgekeurd";
				}
				return "";
			}
		}

		public bool NeedsSigning { get; set; }

		public bool IsAnnualXBRLReport { get; set; }

		public DateTime? EstablishDate { get; set; }

		public bool IsEstablished { get; set; }

		/// <summary>
		/// A JSON null leaves the default empty list in place, and a null Files value is omitted
		/// when writing.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public IList<AgreementFile> Files { get; set; } = new List<AgreementFile>();
	}
}
