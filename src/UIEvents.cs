/// <summary>
/// Static hub for XP reward and equip UI events. Each event starts as an empty delegate, so every
/// Send method can invoke it with no subscribers and no null check.
/// </summary>
public class UIEvents 
{
    public delegate void GameEvent();

    public delegate void XPRewardEquipEvent(string category);

    public static event GameEvent XPRewardClosed = delegate {};
    public static void SendXPRewardClosed()
    {
        XPRewardClosed();
    }

    public static event XPRewardEquipEvent XPRewardEquip = delegate {};
    public static void SendXPRewardEquip(string category)
    {
        XPRewardEquip(category);
    }

    public static event GameEvent XPRewardOpened = delegate {};
    public static void SendXPRewardOpened()
    {
        XPRewardOpened();
    }

    public static event GameEvent ItemEquipped = delegate {};
    public static void SendItemEquipped()
    {
        ItemEquipped();
    }
}
