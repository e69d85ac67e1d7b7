/*
 * Asset with the peg grid layout and prefab lists; it maps grid cells to world positions and picks
 * random standard pegs.
 */
using UnityEngine;
using System;

[CreateAssetMenu]
public class PegSettings : ScriptableObject
{
	public int pegsInRow;
	public float pegSpacing;
	
	public GameObject m_positionStartA;
	public GameObject m_positionStartB;
	public float m_startHeight;
	public float m_rowSpacing;

	public GameObject[] m_standardRoundPegs;
	public GameObject[] m_standardSquarePegs;

	private static System.Random s_rand;

	public Vector3 GetPositionForGrid(int x, int y)
	{
		// Even rows start from A and odd rows from B. Example: A at x -2, spacing 0.5 and cell (3,
		// 2) give x -0.5, at startHeight plus two row spacings.
		GameObject row = ((y % 2) == 0)
			? m_positionStartA
				: m_positionStartB;

		Vector3 pos = row.transform.position;

		float posx = pos.x + (pegSpacing * x);
		return new Vector3(posx, m_startHeight + y * m_rowSpacing,0);
	}
	public Forcefield.Alignment GetAligment(int height)
	{
		if ((height % 2) == 0)
		{
			return Forcefield.Alignment.LEFT;
		}
		return Forcefield.Alignment.RIGHT;
	}

	public GameObject GetRandomStandardRoundPeg()
	{
		// The upper bound is exclusive, so any element can be picked; the array needs at least one
		// entry.
		int index = GetRandom().Next(0, m_standardRoundPegs.Length);
		return m_standardRoundPegs[index];
	}

	public GameObject GetRandomStandardSquarePeg()
	{
		int index = GetRandom().Next(0, m_standardSquarePegs.Length);
		return m_standardSquarePegs[index];
	}

	public System.Random GetRandom()
	{
		// One Random is shared by all instances and created on first use.
		if (s_rand == null)
		{
			s_rand = new System.Random();
		}
		return s_rand;
	}
}
