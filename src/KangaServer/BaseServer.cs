using Core.Utils;

namespace KangaServer
{
	/// <summary>
	/// The requests that one Kanga server sends with its request group go out one after another.
	/// </summary>
	public class BaseServer
	{
		public BaseServer(RequestBaseBehaviour requestDelegate)
		{
		}

		protected string GetRequestGroup()
		{
			return GetType().Name;
		}
	}
}
