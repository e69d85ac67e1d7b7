/*
 * Singleton that counts open popups: Register adds an id, Unregister removes it, and any remaining
 * entry makes IsPopupActive true.
 */
using System.Collections.Generic;
using Core.Utils;

public class PopupTracker : MonoSingleton<PopupTracker>
{
    private List<int> m_registeredList;

    protected override void Init()
    {
        m_registeredList = new List<int>();
    }

    public void Register(int id)
    {
        m_registeredList.Add(id);
    }

    public void Unregister(int id)
    {
        // List.Remove drops only one matching entry, so an id registered twice needs two
        // Unregister calls.
        m_registeredList.Remove(id);
    }

    public bool IsPopupActive()
    {
        return m_registeredList.Count > 0;
    }
}
