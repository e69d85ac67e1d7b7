/*
 * Editor-creatable asset holding the endless level prefab and challenge level strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

[CreateAssetMenu]
public class Levels : ScriptableObject {

    public GameObject m_endlessLevel;
    public List<string> m_challengeLevels;
}
