/*
 * Gives the current UTC time as Unix epoch milliseconds.
 */
using System;

namespace Core.Utils
{
	public static class Date
	{
		public static long GetEpochTimeMills()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
}
