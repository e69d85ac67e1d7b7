using UnityEngine;

public class CannonExtraAim : Cannon
{
    protected override void Awake()
    {
        // Base setup runs first, so the server bounce count overrides whatever value the base
        // class set.
        base.Awake();

        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        m_arcBounces = settings.cannonSettings.extraAimBounces;
    }

    /// <summary>
    /// This gets called just before this cannon gets swapped so we do not need
    /// a timeline element as the state will no longer be visible
    /// </summary>
    public override bool ShouldSpecialCannonBeRemoved()
    {
        return true;
    }

    public override CannonController.CannonType GetCannonType()
    {
        return CannonController.CannonType.EXTRA_AIM;
    }

    protected override void SetStepsToFinish()
    {
        PlinkoServerObject.PlinkoGameSettings settings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        // The server-supplied line length sets how many steps the aim simulation runs, giving the
        // longer arc.
        m_stepsToFinishSimulation = settings.cannonSettings.extraAimLineLength;
    }
}
