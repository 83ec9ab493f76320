/*
 * Icon kinds for listed entries, which tell writable directories apart from ordinary ones.
 */
namespace FenleFen.Core.ViewModels.Main
{
	public enum FileOrDirectoryIconType
	{
		Document,
		Directory,
		WritableDirectory,
		Image,
	}
}
