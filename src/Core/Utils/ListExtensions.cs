/*
 * Random helpers for lists, using Unity's random generator.
 */
using System.Collections.Generic;

namespace Core.Utils
{
	public static class ListExtensions
	{
		/// <summary>
		/// Fisher-Yates shuffle in place.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// Range's upper bound is exclusive for ints, so i + 1 lets element i stay where it
				// is.
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		public static T GetRandom<T>(this IList<T> list)
		{
			// The list must not be empty; Range(0, 0) returns 0 and list[0] then fails.
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}
}
