/*
 * Enumerates module kinds, with Unknown as the default value 0.
 */
namespace FenleFen.Core.Models
{
	public enum AccessModuleType
	{
		Unknown,
		Dossier,
		Agreements,
	}
}
