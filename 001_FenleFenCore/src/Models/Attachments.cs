using System.Collections.Generic;
using System.Linq;

namespace FenleFen.Core.Models
{
	public class Attachments : List<Attachment>
	{
		/// <summary>
		/// Prefers the first Render, then the first Document. It is null if neither exists, and
		/// Notulen is never picked.
		/// </summary>
		public Attachment RenderOrDefault
		{
			get
			{
				var attachement = this.FirstOrDefault(a => a.AttachmentType == Attachment.AttachmentTypeEnum.Render);

				if(attachement == null)
				{
					attachement = this.FirstOrDefault(a => a.AttachmentType == Attachment.AttachmentTypeEnum.Document);	
				}

				return attachement;
			}
		}
	}
}
