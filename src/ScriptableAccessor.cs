/*
 * Singleton holding the peg colour, level and peg settings assets for access from any script.
 */
using Core.Utils;
using UnityEngine;

public class ScriptableAccessor : MonoSingleton<ScriptableAccessor>
{

    public PegColors m_pegColors;
    public Levels m_levels;
    public PegSettings m_pegSettings;
    protected override void Init()
    {


    }
}
