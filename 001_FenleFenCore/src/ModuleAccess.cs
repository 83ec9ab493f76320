/*
 * Lists three modules, DossierPro, Eaa and News, as named values.
 */
namespace FenleFen.Core
{
    public enum ModuleAccess
    {
        DossierPro,
        Eaa,
        News,
	}
}
