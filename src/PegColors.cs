/*
 * Asset holding arrays of main and shadow colours for pegs.
 */
using UnityEngine;

[CreateAssetMenu]
public class PegColors : ScriptableObject
{
	public Color[] m_mainColors; 
	public Color[] m_shadowColors; 
}
