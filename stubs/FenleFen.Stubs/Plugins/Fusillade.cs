// Stand-in for Fusillade: the request priority that the core passes down to its HTTP client.
namespace Fusillade
{
	public enum Priority
	{
		Explicit,
		UserInitiated
	}
}
