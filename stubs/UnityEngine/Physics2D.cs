// Stand-in for UnityEngine.Physics2D: placeholder until the physics stand-in lands.
namespace UnityEngine
{
	public static class Physics2D
	{
		public static bool autoSimulation { get; set; } = true;

		public static bool Simulate(float step) => false;
	}
}
