/*
 * Keeps server data in one Hashtable of entries, each holding its data, the time it was stored and
 * whether it belongs on disk. Objects are stored under their objectID and call answers under a
 * prefixed key, as lists of objectIDs for their hits and helpers, so an object shared by several
 * answers is held once and updated by any of them. The file is read when the cache is built and
 * rewritten in full with every disk entry whenever a cacheToDisk answer is stored.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Core.Utils;

namespace Evrario
{
	/// <summary>
	/// The server's objects by objectID and, per call, the objectIDs it was answered with, each with
	/// the time it arrived; what came from a cacheToDisk request is also kept in a file.
	/// </summary>
	public class ServerCache
	{
		/// <summary>
		/// Keeps answer keys apart from objectIDs in the one table.
		/// </summary>
		private const string ANSWER_PREFIX = "answer:";

		private string m_path;
		private Hashtable m_entries;

		public ServerCache(string path)
		{
			m_path = path;
			// A missing file, or one that does not decode to a JSON object, starts an empty cache.
			m_entries = (File.Exists(path) ? JSON.JsonDecode(File.ReadAllText(path)) as Hashtable : null) ?? new Hashtable();
		}

		public static string Query(Hashtable args)
		{
			// Keys are sorted ordinally and each key and value escaped; non-string values are
			// JSON-encoded first. Example: {b: 2, a: "x"} gives "a=x&b=2" whatever the table's
			// order.
			return string.Join("&", args.Keys.Cast<string>().OrderBy(key => key, StringComparer.Ordinal).Select(key =>
				Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(args[key] is string ? (string)args[key] : JSON.JsonEncode(args[key]))));
		}

		public ResponseObjectHandler Find(Request request, string key, out long age)
		{
			Hashtable entry = m_entries[ANSWER_PREFIX + key] as Hashtable;
			Hashtable answer = entry != null ? (Hashtable)entry["data"] : null;
			// Without a stored answer the age is long.MaxValue, so the caller still sends the
			// request.
			age = entry != null ? Date.GetEpochTimeMills() - (long)entry["time"] : long.MaxValue;

			ArrayList hits;
			// Hits come from the first source present: the request's objectIDs, a search of every
			// cached object of a type, or the stored answer's objectIDs. IDs whose objects are not
			// cached are dropped.
			if (request.cacheObjectIDs != null)
			{
				hits = Objects(new ArrayList(request.cacheObjectIDs));
			}
			else if (request.hitCacheSearch != null)
			{
				hits = Include(new ArrayList(), request.hitCacheSearch, false);
			}
			else if (answer != null)
			{
				hits = Objects((ArrayList)answer["hits"]);
			}
			else
			{
				return null;
			}
			// When the request has helper searches, its helpers come only from those searches;
			// otherwise from the stored answer.
			ArrayList helpers = request.helperCacheSearch != null || answer == null ? new ArrayList() : Objects((ArrayList)answer["helpers"]);
			foreach (CacheSearchCriteria criteria in request.helperCacheSearch ?? new CacheSearchCriteria[0])
			{
				Include(helpers, criteria, false);
			}
			// Empty hits count as a miss only without a stored answer, so a cached answer that had
			// no hits still comes back.
			return hits.Count > 0 || answer != null ? new ResponseObjectHandler(hits, helpers) : null;
		}

		public ResponseObjectHandler Store(Request request, string key, Hashtable response)
		{
			// A response without a hits or helpers list is stored as empty.
			ArrayList hits = response["hits"] as ArrayList ?? new ArrayList();
			ArrayList helpers = response["helpers"] as ArrayList ?? new ArrayList();
			Hashtable answer = new Hashtable() { { "hits", Put(hits, request.cacheToDisk) }, { "helpers", Put(helpers, request.cacheToDisk) } };
			Set(ANSWER_PREFIX + key, answer, request.cacheToDisk);
			if (request.cacheToDisk)
			{
				Hashtable onDisk = new Hashtable();
				foreach (DictionaryEntry entry in m_entries)
				{
					if ((bool)((Hashtable)entry.Value)["disk"])
					{
						onDisk[entry.Key] = entry.Value;
					}
				}
				File.WriteAllText(m_path, JSON.JsonEncode(onDisk));
			}

			// Cached objects of the search types are added to the fresh answer only when the
			// criteria asks for it.
			Include(hits, request.hitCacheSearch, true);
			foreach (CacheSearchCriteria criteria in request.helperCacheSearch ?? new CacheSearchCriteria[0])
			{
				Include(helpers, criteria, true);
			}
			// The returned lists are the server's own objects, including any without an objectID
			// that Put did not cache.
			return new ResponseObjectHandler(hits, helpers);
		}

		private ArrayList Put(ArrayList objects, bool toDisk)
		{
			ArrayList ids = new ArrayList();
			// Objects without a string objectID are not cached and are left out of the stored id
			// list.
			foreach (Hashtable serverObject in objects)
			{
				string id = serverObject["objectID"] as string;
				if (id != null)
				{
					Set(id, serverObject, toDisk);
					ids.Add(id);
				}
			}
			return ids;
		}

		private void Set(string key, Hashtable data, bool toDisk)
		{
			// Replaces any entry with the same key, so the newest data and time win.
			m_entries[key] = new Hashtable() { { "time", Date.GetEpochTimeMills() }, { "data", data }, { "disk", toDisk } };
		}

		private Hashtable Data(string key)
		{
			Hashtable entry = m_entries[key] as Hashtable;
			return entry != null ? (Hashtable)entry["data"] : null;
		}

		private ArrayList Objects(ArrayList ids)
		{
			// IDs with no cached entry are dropped rather than given as null.
			return new ArrayList(ids.Cast<string>().Select(Data).Where(data => data != null).ToList());
		}

		/// <summary>
		/// Adds the cached objects of the criteria's type that the list does not hold yet; a
		/// server answer takes them only when the criteria says so.
		/// </summary>
		private ArrayList Include(ArrayList objects, CacheSearchCriteria criteria, bool serverAnswer)
		{
			if (criteria == null || (serverAnswer && !criteria.includeInServerResponse))
			{
				return objects;
			}
			foreach (DictionaryEntry entry in m_entries)
			{
				Hashtable data = (Hashtable)((Hashtable)entry.Value)["data"];
				Type type = ServerObjectFactory.GetRegisteredType(data);
				// Objects already in the list by objectID are skipped, so a search adds no
				// duplicates.
				if (type != null && criteria.type.IsAssignableFrom(type)
					&& !objects.Cast<Hashtable>().Any(found => Equals(found["objectID"], data["objectID"])))
				{
					objects.Add(data);
				}
			}
			return objects;
		}
	}
}
