// Stand-in for MonkeyCache.LiteDB: a kept file imports the namespace and calls nothing in it.
namespace MonkeyCache.LiteDB
{
	static class Placeholder
	{
	}
}
