/*
 * Lists dossier entry kinds: three underscore-prefixed kinds, with _Unknown as the default,
 * followed by file-extension names.
 */
namespace FenleFen.Core.Models
{
    public enum DossierItemType
    {
		_Unknown,
		_Folder,
		_DossierOnline,
		DOC,
        DOCX,
        JPG,
        PDF,
        PNG,
        PPT,
        PPTX,
        TXT,
        XLS,
        XLSX,
        ZIP
    }
}
