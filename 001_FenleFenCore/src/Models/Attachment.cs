/*
 * A dossier item tagged with an attachment kind, shown as that enum member's name.
 */
namespace FenleFen.Core.Models
{
	public class Attachment : BaseDossierItem
	{
		public enum AttachmentTypeEnum { Document , Render, Notulen }
		public string AttachmentTypeDisplay => AttachmentType.ToString();

		public AttachmentTypeEnum AttachmentType { get; set; }
	}
}
