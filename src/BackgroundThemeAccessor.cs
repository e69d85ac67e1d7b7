/// <summary>
/// A background theme item.
/// </summary>
public class BackgroundThemeAccessor : InventoryItemAccessor
{
}
