// Stand-in for UnityEngine.Analytics: the namespace the scripts import; they call none of it.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}
}
