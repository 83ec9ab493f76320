/// <summary>
/// The MD5 digest (RFC 1321) that CryptoHelper asks for.
/// </summary>
internal static class MD5Core
{
    public static byte[] GetHash(byte[] input)
    {
        return System.Security.Cryptography.MD5.HashData(input);
    }
}
