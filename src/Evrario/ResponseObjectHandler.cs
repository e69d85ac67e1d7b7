using System.Collections;
using System.Collections.Generic;

namespace Evrario
{
	/// <summary>
	/// One answer to a request, from the server or the cache: its hits and the helper objects that
	/// came with them, read into their classes on demand.
	/// </summary>
	public class ResponseObjectHandler
	{
		private ArrayList m_hits;
		private ArrayList m_helpers;

		public ResponseObjectHandler(ArrayList hits, ArrayList helpers)
		{
			m_hits = hits;
			m_helpers = helpers;
		}

		public int GetNumHits()
		{
			return m_hits.Count;
		}

		public T GetHitFromIndex<T>(int index) where T : ServerObjectBase
		{
			return ServerObjectFactory.Create<T>((Hashtable)m_hits[index]);
		}

		public List<T> GetHelperObjects<T>() where T : ServerObjectBase
		{
			List<T> helpers = new List<T>();
			foreach (Hashtable helper in m_helpers)
			{
				if (typeof(T).IsAssignableFrom(ServerObjectFactory.GetRegisteredType(helper) ?? typeof(object)))
				{
					helpers.Add(ServerObjectFactory.Create<T>(helper));
				}
			}
			return helpers;
		}
	}
}
