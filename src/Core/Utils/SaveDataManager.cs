using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Save values live in buckets, each kept in PlayerPrefs; a key goes to the bucket that
	/// registered it, a grouped key (group + key) to the bucket that registered the group, and any
	/// other key to the default bucket. The buckets load from disk when the manager starts, and a
	/// bucket is written back to PlayerPrefs whenever one of its values changes.
	/// </summary>
	public class SaveDataManager : MonoSingleton<SaveDataManager>
	{
		private List<BucketBase> m_buckets = new List<BucketBase>();
		private Dictionary<string, BucketBase> m_keyBuckets = new Dictionary<string, BucketBase>();
		private BucketBase m_defaultBucket;

		protected override void Init()
		{
			CreateBuckets();
			foreach (BucketBase bucket in m_buckets)
			{
				bucket.Load();
			}
		}

		protected virtual void CreateBuckets()
		{
			m_defaultBucket = new BucketDefault();
			AddBucket(m_defaultBucket);
		}

		/// <summary>
		/// With replaceExisting, the bucket takes the place of the one added with the same bucket key
		/// (a game's subclass of a framework bucket, as BucketAdsPlinko is of BucketAds).
		/// </summary>
		protected void AddBucket(BucketBase bucket, bool replaceExisting = false)
		{
			if (replaceExisting)
			{
				m_buckets.RemoveAll(b => b.GetBucketKey() == bucket.GetBucketKey());
				m_keyBuckets.Clear();
				foreach (BucketBase b in m_buckets)
				{
					b.AddKeys(m_keyBuckets);
				}
			}
			m_buckets.Add(bucket);
			bucket.AddKeys(m_keyBuckets);
		}

		protected void SaveBuckets()
		{
			foreach (BucketBase bucket in m_buckets)
			{
				bucket.Save();
			}
			PlayerPrefs.Save();
		}

		private static BucketBase FindBucket(string registeredKey)
		{
			SaveDataManager manager = Instance;
			BucketBase bucket;
			return manager.m_keyBuckets.TryGetValue(registeredKey, out bucket) ? bucket : manager.m_defaultBucket;
		}

		private static T Get<T>(string registeredKey, string key, T defaultValue)
		{
			object value = FindBucket(registeredKey).GetValue(key);
			return value != null ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
		}

		private static void Set(string registeredKey, string key, object value)
		{
			BucketBase bucket = FindBucket(registeredKey);
			bucket.SetValue(key, value);
			bucket.Save();
		}

		public static void DeleteKey(string key)
		{
			BucketBase bucket = FindBucket(key);
			bucket.DeleteValue(key);
			bucket.Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, key, defaultValue);
		}

		public static int GetInt(string group, string key, int defaultValue)
		{
			return Get(group, group + key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, key, value);
		}

		public static void SetInt(string group, string key, int value)
		{
			Set(group, group + key, value);
		}

		public static long GetLong(string key, long defaultValue)
		{
			return Get(key, key, defaultValue);
		}

		public static long GetLong(string group, string key, long defaultValue)
		{
			return Get(group, group + key, defaultValue);
		}

		public static void SetLong(string key, long value)
		{
			Set(key, key, value);
		}

		public static void SetLong(string group, string key, long value)
		{
			Set(group, group + key, value);
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			return Get(key, key, defaultValue);
		}

		public static bool GetBool(string group, string key, bool defaultValue)
		{
			return Get(group, group + key, defaultValue);
		}

		public static void SetBool(string key, bool value)
		{
			Set(key, key, value);
		}

		public static void SetBool(string group, string key, bool value)
		{
			Set(group, group + key, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, key, defaultValue);
		}

		public static string GetString(string group, string key, string defaultValue)
		{
			return Get(group, group + key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, key, value);
		}

		public static void SetString(string group, string key, string value)
		{
			Set(group, group + key, value);
		}
	}
}
