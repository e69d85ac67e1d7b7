// Stand-in for UnityEngine.Assertions: the namespace the scripts import; they call none of it.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
