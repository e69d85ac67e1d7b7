/*
 * Writes tagged messages to the Unity log, one filter deciding which categories are printed.
 */
using System;
using UnityEngine;

namespace Core.Debugging
{
	public static class Debugger
	{
		public enum Severity
		{
			MESSAGE
		}

		public enum Categories
		{
			DATA,
			KYC,
			INVENTORY
		}

		private static Categories[] s_enabledCategories;

		/// <summary>
		/// Null categories log every category.
		/// </summary>
		public static void Init(Type systemsEnum, Categories[] enabledCategories)
		{
			s_enabledCategories = enabledCategories;
		}

		public static void Log(string message, Severity severity, Categories category)
		{
			// Example: with only DATA enabled, a KYC message is dropped; the severity and category
			// become bracketed tags before the text.
			if (s_enabledCategories == null || Array.IndexOf(s_enabledCategories, category) >= 0)
			{
				Debug.Log("[" + severity + "][" + category + "] " + message);
			}
		}
	}
}
