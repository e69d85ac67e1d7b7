/// <summary>
/// The everyday cannon: it stays until a power-up replaces it.
/// </summary>
public class CannonNormal : Cannon
{
	public override bool ShouldSpecialCannonBeRemoved()
	{
		return false;
	}

	public override CannonController.CannonType GetCannonType()
	{
		return CannonController.CannonType.NORMAL;
	}

	protected override void SetStepsToFinish()
	{
		m_stepsToFinishSimulation = PlinkoGameSettingsManager.Instance.GetGameSettings().cannonSettings.aimLineLength;
	}
}
