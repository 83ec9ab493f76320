/*
 * Holds the result of reviewing an agreement: approval, status text, reject reason, and an
 * optional meeting flag, date and receiving bank.
 */
using System;
using FenleFen.Core.Helpers;

namespace FenleFen.Core.Models
{
	public class AgreementReview
	{
		public Agreement Agreement { get; set; }
		public bool Approved { get; set; }
		public string StatusDisplay { get; set; }
		public string RejectReason { get; set; }
		public bool? DateSetDuringShareholdersMeeting { get; set; }
		public DateTime? ShareholdersDate { get; set; }
		public Bank? ReceivingBank { get; set; }
	}
}
