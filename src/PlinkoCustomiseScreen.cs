public class PlinkoCustomiseScreen : CustomiseScreen
{
	protected override void Start()
	{
		base.Start();
		// Runs after base setup so the XP bar stays hidden on the customise screen.
		HideXPBar();
	}
}
