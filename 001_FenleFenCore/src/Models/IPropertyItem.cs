/*
 * Exposes a read-only title and subtitle text pair for an item.
 */
namespace FenleFen.Core.Models
{
	public interface IPropertyItem
	{
		string Title { get; }
		string SubTitle { get; }
	}
}
