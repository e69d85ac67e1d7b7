using System;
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
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
		}
	}
}
