using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of save keys kept together in PlayerPrefs under the bucket's key, as one JSON object.
/// </summary>
public abstract class BucketBase
{
    /// <summary>
    /// Null until something is loaded from disk or set.
    /// </summary>
    protected Hashtable m_data;

    public abstract string GetBucketKey();

    /// <summary>
    /// Registers the keys stored in this bucket; a key no bucket registers goes to the default one.
    /// </summary>
    public virtual void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
    }

    public virtual bool GetAllowsCloudSave()
    {
        return true;
    }

    public void Load()
    {
        ProcessDataFromDisk();
    }

    protected virtual void ProcessDataFromDisk()
    {
        m_data = JSON.JsonDecode(PlayerPrefs.GetString(GetBucketKey(), string.Empty)) as Hashtable;
    }

    public void Save()
    {
        if (m_data != null)
        {
            PlayerPrefs.SetString(GetBucketKey(), JSON.JsonEncode(m_data));
        }
    }

    public object GetValue(string key)
    {
        return m_data != null ? m_data[key] : null;
    }

    public void SetValue(string key, object value)
    {
        if (m_data == null)
        {
            m_data = new Hashtable();
        }
        m_data[key] = value;
    }

    public void DeleteValue(string key)
    {
        if (m_data != null)
        {
            m_data.Remove(key);
        }
    }
}
