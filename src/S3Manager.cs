/*
 * Downloads two JSON documents, game settings and challenges, and passes each body to subscribers
 * through a static event. Init adds a random query value to both URLs before requesting them. A
 * failed or empty response waits and retries the same URL, using one shared delay that doubles
 * after every failure of either request. Subscribers must attach before a response arrives, since
 * nothing is kept for later listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

public class S3Manager : MonoSingleton<S3Manager>
{
    /// <summary>
    /// The settings URL embeds the fixed version returned by GetApplicationVersion.
    /// </summary>
    private string S3_GAME_SETTINGS_URL = Evrario.Server.Url + "ellavio-live/Tens/TensConfig-" + GetApplicationVersion() + ".json?random=";
    private string S3_CHALLENGE_MODE_URL = Evrario.Server.Url + "ellavio-live/Tens/TensChallenges-1.0.json?random=";



    public delegate void RecievedGameSettingsDelegate(string data);

    public static event RecievedGameSettingsDelegate OnRecievedGameSettings;

    public static void SendReceivedGameSettingsEvent(string data)
    {
        OnRecievedGameSettings?.Invoke(data);
    }

    public delegate void RecievedChallengesDelegate(string data);

    public static event RecievedChallengesDelegate OnRecievedChallenges;

    public static void SendReceivedChallengesEvent(string data)
    {
        OnRecievedChallenges?.Invoke(data);
    }
    protected override void Init()
    {
        // Random.Range on ints excludes the upper bound, so each URL gets one value from 1000000
        // to 8999999. That value stays the same for every retry in this session.
        S3_CHALLENGE_MODE_URL += Random.Range(1000000, 9000000);
        S3_GAME_SETTINGS_URL += Random.Range(1000000, 9000000);
        RequestGameSettings();
        RequestChallenges();
    }
    public void RequestGameSettings()
    {
        StartCoroutine(RequestGameSettingsFromS3());
    }

    public void RequestChallenges()
    {
        StartCoroutine(RequestChallengesFromS3());
    }


    public System.Collections.IEnumerator RequestChallengesFromS3()
    {
        WWW www = new WWW(S3_CHALLENGE_MODE_URL);
        yield return www;
        // An error status or an empty response counts as a failure and is retried.
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            SendReceivedChallengesEvent(www.text);
        }

        else
        {
            yield return new WaitForSeconds(s_waitTime);
            // s_waitTime is static and shared with the settings request, so successive failures
            // wait 2, 4, 8 seconds and so on.
            s_waitTime *= 2;

            RequestChallenges();
        }
    }

    public System.Collections.IEnumerator RequestGameSettingsFromS3()
    {
        WWW www = new WWW(S3_GAME_SETTINGS_URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            SendReceivedGameSettingsEvent(www.text);

            yield break;
        }

        else
        {
            yield return new WaitForSeconds(s_waitTime);
            s_waitTime *= 2;

            RequestGameSettings();
        }
    }

    public static string GetApplicationVersion()
    {
        return "1.3.4.1457";
    }

    static float s_waitTime = 2;

    /// <summary>
    /// Keeps the first three parts of a four-part version and appends the suffix: "1.3.4.1457" with
    /// "-x" gives "1.3.4-x". Any other part count keeps the whole string before the suffix.
    /// </summary>
    private static string CalculateVersion(string version, string suffix)
    {
        var stringsArray = version.Split('.');

        if (stringsArray.Length == 4)
        {
            version = string.Empty;
            for (int i = 0; i < stringsArray.Length - 1; ++i)
            {
                if (i > 0)
                {
                    version += ".";
                }

                version += stringsArray[i];
            }
        }

        version += suffix;

        return version;
    }
}
