using System.Security.Cryptography;
using System.Text;

namespace Core.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// Lower-case hex MD5 of the string's UTF-8 bytes.
		/// </summary>
		public static string CalculateMD5Hash(this string input)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
