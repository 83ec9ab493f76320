/*
 * Models a company's access to a module, maps module id text to a module type, and offers a list
 * that answers whether a company has a given type. The type is worked out from ModuleId on every
 * read, so list checks compare by mapped type, not by the raw id text.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	public class AccessModule
	{
		public int CompanyId { get; set; }

		public string ModuleId { get; set; }

		public AccessModuleType AccessModuleType => ModuleId.ToAccessModuleType();


		public override int GetHashCode()
		{
			return (CompanyId, ModuleId, AccessModuleType).GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is AccessModule other)
				return other.CompanyId == CompanyId && other.ModuleId == ModuleId;

			return false;
		}
	}

	public static class AccessModuleTypeExtensions
	{
		const string agreementId = "eaa";
		const string dossierId = "dossierpro";


		public static AccessModuleType ToAccessModuleType(this string text)
		{
			// Case is ignored and a null id falls to Unknown; for example "DossierPro" gives
			// Dossier, and "abc" gives Unknown.
			switch (text?.ToLower())
			{
				case agreementId:
					return AccessModuleType.Agreements;
				case dossierId:
					return AccessModuleType.Dossier;
				default:
					return AccessModuleType.Unknown;
			}
		}
	}

	public class AccessModuleList : List<AccessModule>
	{
		public AccessModuleList()
		{

		}

		public AccessModuleList(IEnumerable<AccessModule> list) 
		{
			if (list != null)
				AddRange(list);
		}

		public bool CheckCompanyAccessFor(int companyId, AccessModuleType type)
		{
			return this.Any(t => t.CompanyId == companyId && t.AccessModuleType == type);
		}
	}
}
