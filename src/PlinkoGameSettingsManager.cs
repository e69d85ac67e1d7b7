/*
 * Gives Plinko its own game settings manager, which creates a PlinkoGameSettings on Initialize and
 * offers the singleton and settings already cast to Plinko types.
 */
using PlinkoServerObject;
using Evrario;

public class PlinkoGameSettingsManager : GameSettingsManager
{
	public new static PlinkoGameSettingsManager Instance
	{
		get
		{
			return Core.Utils.MonoSingleton<GameSettingsManager>.GetTypedInstance<PlinkoGameSettingsManager>();
		}
	}

	protected override void Initialize()
	{
		m_gameSettings = new PlinkoGameSettings();
	}
	
	public new PlinkoGameSettings GetGameSettings()
	{
		// The cast depends on Initialize having stored a PlinkoGameSettings.
		return (PlinkoGameSettings)base.GetGameSettings();
	}
}
