// Stands in for the native iOS haptic bridge (UIImpactFeedbackGenerator): logs each impact it is asked for.
using System;

public enum TapticImpact
{
	Light,
	Medium,
	Heavy
}

public static class TapticEngine
{
	public static void Impact(TapticImpact style)
	{
		Console.WriteLine("[TapticEngine] Impact " + style);
	}
}
