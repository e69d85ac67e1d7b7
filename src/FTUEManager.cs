using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Opens the one-off tutorial overlays over the game canvas, at most one of each kind, and removes
/// them when their buttons report back; the overlays save that they were seen.
/// </summary>
public class FTUEManager : MonoSingleton<FTUEManager>
{
	private const string PREFAB_PATH = "Prefabs/FTUE/";

	private Dictionary<string, GameObject> m_ftues = new Dictionary<string, GameObject>();
	private GameObject m_powerUpHandFTUE;

	private T Create<T>(string prefabName) where T : Component
	{
		Remove(prefabName);
		GameObject ftue = Instantiate(Resources.Load<GameObject>(PREFAB_PATH + prefabName), GameManager.Instance.GetCanvasTransform(), false);
		m_ftues[prefabName] = ftue;
		return ftue.GetComponent<T>();
	}

	private void Remove(string prefabName)
	{
		GameObject ftue;
		if (m_ftues.TryGetValue(prefabName, out ftue))
		{
			Destroy(ftue);
			m_ftues.Remove(prefabName);
		}
	}

	/// <summary>
	/// The power-up hand is a hint that may time out by itself, so it never counts as showing.
	/// </summary>
	public bool IsFTUEShowing()
	{
		foreach (GameObject ftue in m_ftues.Values)
		{
			if (ftue != null)
			{
				return true;
			}
		}
		return false;
	}

	public void RemoveFTUES()
	{
		foreach (string prefabName in new List<string>(m_ftues.Keys))
		{
			Remove(prefabName);
		}
		RemovePowerUpHandFTUE();
	}

	public void CreateBucketFTUE()
	{
		Create<BasketFTUE>("BasketFTUE");
	}

	public void RemoveBucketFTUE()
	{
		Remove("BasketFTUE");
	}

	public void CreatePegFTUE(PegSpawner.TypeOfPegs peg)
	{
		Create<PegFTUE>("PegFTUE").Init(peg);
	}

	public void RemovePegFTUE()
	{
		Remove("PegFTUE");
	}

	public void CreateDeathLineFTUE(List<GameObject> pegs)
	{
		Create<DeathLineFTUE>("DeathLineFTUE").Init(pegs);
	}

	public void RemoveDeathLineFTUE()
	{
		Remove("DeathLineFTUE");
	}

	public void CreatePowerUpDescFTUE(GameManager.PowerUpType powerUp)
	{
		Create<PowerUpDescriptionFTUE>("PowerUpDescriptionFTUE").Init(powerUp);
	}

	public void RemovePowerUpDescFTUE()
	{
		Remove("PowerUpDescriptionFTUE");
	}

	public void CreateChallengeFTUE()
	{
		Create<ChallengeFTUE>("ChallengeFTUE").Init();
	}

	public void RemoveChallengeFTUE()
	{
		Remove("ChallengeFTUE");
	}

	public void CreatePowerUpFTUE()
	{
		Create<PowerUpFTUE>("PowerUpFTUE").Init();
	}

	public void RemovePowerUpFTUE()
	{
		Remove("PowerUpFTUE");
	}

	public void CreatePowerUpHandFTUE()
	{
		RemovePowerUpHandFTUE();
		m_powerUpHandFTUE = Instantiate(Resources.Load<GameObject>(PREFAB_PATH + "FTUEPowerUpHand"), GameManager.Instance.GetCanvasTransform(), false);
	}

	public void RemovePowerUpHandFTUE()
	{
		if (m_powerUpHandFTUE != null)
		{
			Destroy(m_powerUpHandFTUE);
		}
	}
}
