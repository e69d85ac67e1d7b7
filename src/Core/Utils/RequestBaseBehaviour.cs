namespace Core.Utils
{
	/// <summary>
	/// The base of behaviours that make server requests (the Kanga servers take one as their owner).
	/// </summary>
	public class RequestBaseBehaviour : BaseBehaviour
	{
	}
}
