/*
 * A file attached to an agreement, adding a display name and a signing flag to the shared dossier
 * file fields.
 */
using Newtonsoft.Json;
using System;

namespace FenleFen.Core.Models
{
	public class AgreementFile : DossierFile
	{
		public string DisplayName { get; set; }

		public bool NeedsSigning { get; set; }

		public AgreementFile()
		{
		}

		public AgreementFile(string name, string filename, string uri, bool needsSigning)
		{
			DisplayName = name;
			Name = filename;
			DocumentUri = uri;
			NeedsSigning = needsSigning;
			string ext = System.IO.Path.GetExtension(filename);
			DossierItemType type;
			// Tries the extension without its dot against DossierItemType, ignoring case. For
			// "a.PDF" the text "PDF" is tried, and a missing extension or a bare dot leaves Type
			// at its default.
			if (!string.IsNullOrEmpty(ext) && ext.Length > 1
				&& Enum.TryParse(ext.Substring(1), true, out type))
			{
				this.Type = type;
			}
		}
	}
}
