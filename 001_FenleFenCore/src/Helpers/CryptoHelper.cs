using System.Text;
using System.Security.Cryptography;

namespace FenleFen.Core.Helpers
{
    public class CryptoHelper
    {
        public CryptoHelper()
        {
        }

        /// <summary>
        /// Tries to create a MD5 RFC 1321 compatible hashed string of the given bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string HashMD5(byte[] bytes)
        {
            var hash = MD5Core.GetHash(bytes);
            var hashString = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
                hashString.Append(hash[i].ToString("x2"));

            return hashString.ToString();
        }
    }
}
