/// <summary>
/// Power-up cannon that fires from several spawn points at once, with a short aim line.
/// </summary>
public class CannonShotgun : Cannon
{
	public override bool ShouldSpecialCannonBeRemoved()
	{
		return true;
	}

	public override CannonController.CannonType GetCannonType()
	{
		return CannonController.CannonType.SHOTGUN;
	}

	protected override void SetStepsToFinish()
	{
		m_stepsToFinishSimulation = PlinkoGameSettingsManager.Instance.GetGameSettings().cannonSettings.shotGunAimLineLength;
	}
}
