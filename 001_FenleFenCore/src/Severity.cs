/*
 * Orders three severity levels from Ignore, the default, up to Severe.
 */
namespace FenleFen.Core
{
    public enum Severity
    {
        Ignore,
        Minor,
        Severe
	}
}
