/*
 * Picks a preview attachment: the first Render one, else the first Document one, else null when
 * there is neither.
 */
using System.Collections.Generic;
using System.Linq;

namespace FenleFen.Core.Models
{
	public class Attachments : List<Attachment>
	{
		public Attachment RenderOrDefault
		{
			get
			{
				var attachment = this.FirstOrDefault(a => a.AttachmentType == Attachment.AttachmentTypeEnum.Render);

				if(attachment == null)
				{
					attachment = this.FirstOrDefault(a => a.AttachmentType == Attachment.AttachmentTypeEnum.Document);	
				}

				return attachment;
			}
		}
	}
}
