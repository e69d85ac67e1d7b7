namespace Core.Utils
{
	/// <summary>
	/// The haptic effects the game plays, each triggered on the device's taptic engine.
	/// </summary>
	public static class HapticFeedbackManager
	{
		public static readonly Haptic LIGHT_IMPACT_HAPTIC = new Haptic(TapticImpact.Light);

		public class Haptic
		{
			private readonly TapticImpact m_style;

			public Haptic(TapticImpact style)
			{
				m_style = style;
			}

			public void Trigger()
			{
				TapticEngine.Impact(m_style);
			}
		}
	}
}
