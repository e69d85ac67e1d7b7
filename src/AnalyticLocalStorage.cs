/*
 * Saves batches of analytics events as numbered JSON files under the persistent data path, then
 * later sends and deletes them. The page count is kept in PlayerPrefs, so Init should run before
 * SaveEvents for numbering to carry on after a restart. GotUserID sends pages 0 up to the count
 * minus one and then resets the count to zero.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class AnalyticLocalStorage
{
    const string PREFS_KEY = "num_analytics_pages";
    const string SAVE_FILE = "cached_analytics_";

    private int m_numPages = 0;

    public void Init()
    {
        m_numPages = PlayerPrefs.GetInt(PREFS_KEY, 0);
    }

    public void SaveEvents(ArrayList eventQueue)
    {
        string strJson = JSON.JsonEncode(eventQueue);
        // With a stored count of 2, this page goes to cached_analytics_2 and the count then
        // becomes 3.
        string fileName = Path.Combine(Application.persistentDataPath, SAVE_FILE + m_numPages);

        File.WriteAllText(fileName, strJson);

        m_numPages++;
        PlayerPrefs.SetInt(PREFS_KEY, m_numPages);
    }

    public void GotUserID()
    {
        for (int i = 0; i < m_numPages; i++)
        {
            string fileName = Path.Combine(Application.persistentDataPath, SAVE_FILE + i);
            if (File.Exists(fileName) == true)
            {
                string strEvents = File.ReadAllText(fileName);
                ArrayList eventsList = JSON.JsonDecode(strEvents) as ArrayList;
                var options = new EvrarioRequests.EvrarioAnalytics.AnalyticsOptions(new ArrayList(eventsList), false);
                EvrarioRequests.EvrarioAnalytics.Send(options, null, null);

                File.Delete(fileName);
            }
        }

        PlayerPrefs.SetInt(PREFS_KEY, 0);
        m_numPages = 0;
    }
}
