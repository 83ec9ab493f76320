/*
 * Builds a request body in application/x-www-form-urlencoded form as one UTF-8 byte array. Pairs
 * are written as key=value, joined with & and kept in the order given.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace FenleFen.Core.HttpExtensions
{
	public class LargeFormUrlEncodedContent : ByteArrayContent
	{
		private const string mediaContentType = "application/x-www-form-urlencoded";

		public LargeFormUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
			: base(GetContentByteArray(nameValueCollection))
		{
			Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mediaContentType);
		}

		private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
		{
			// A null collection throws here, before the base constructor receives any bytes.
			if (nameValueCollection == null)
			{
				throw new ArgumentNullException("nameValueCollection");
			}

			// Encode and concatenate data
			StringBuilder formUrlEncodedContent = new StringBuilder();
			// Example: the pairs (a, x y) and (b, c&d) give a=x+y&b=c%26d.
			foreach (KeyValuePair<string, string> pair in nameValueCollection)
			{
				if (formUrlEncodedContent.Length > 0)
				{
					formUrlEncodedContent.Append('&');
				}

				formUrlEncodedContent.Append(Encode(pair.Key));
				formUrlEncodedContent.Append('=');
				formUrlEncodedContent.Append(Encode(pair.Value));
			}

			return Encoding.UTF8.GetBytes(formUrlEncodedContent.ToString());
		}
		private static string Encode(string data)
		{
			// Null or empty keys and values become empty, so the pair (b, null) is written as b=.
			if (String.IsNullOrEmpty(data))
			{
				return String.Empty;
			}
			// Escape spaces as '+'.
			return WebUtility.UrlEncode(data).Replace("%20", "+");
		}
	}
}
