namespace FenleFen.Core.ViewModels
{
	/// <summary>
	/// Marks a view model that has no localisation file of its own.
	/// </summary>
	public interface IDoNotNeedLocalisation
	{
	}
}
