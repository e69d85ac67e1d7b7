using UnityEngine;

namespace Core.GDPR
{
	/// <summary>
	/// The consent the player is asked for: a new version asks again.
	/// </summary>
	public class GDPRData : ScriptableObject
	{
		public string version;
		public string popupPrefab;
	}
}
