/*
 * Save bucket for boot and session counts and for install and session start times. After loading
 * from disk, it zeroes the per-version counters when the server reports a new version.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

public class BucketUseStats : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_USE_STATS";

    public const string BOOT_COUNT = "stats_boot_count";
    public const string BOOT_COUNT_THIS_VERSION = "stats_boot_count_this_version";
    public const string SESSION_COUNT = "stats_session_count";
    public const string SESSION_COUNT_THIS_VERSION = "stats_session_count_this_version";
    public const string INSTALL_TIME = "stats_install_time";
    public const string SESSION_START_TIME = "stats_session_start_time";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);
        keyBucketDict.Add(SESSION_COUNT, this);
        keyBucketDict.Add(BOOT_COUNT, this);
        keyBucketDict.Add(INSTALL_TIME, this);
        keyBucketDict.Add(SESSION_START_TIME, this);
        keyBucketDict.Add(SESSION_COUNT_THIS_VERSION, this);
        keyBucketDict.Add(BOOT_COUNT_THIS_VERSION, this);
    }

    protected override void ProcessDataFromDisk()
    {
        // The base runs first, so the zeroes below are set after its processing.
        base.ProcessDataFromDisk();  
        // This is skipped when m_data is null. Otherwise the two this-version counts restart at 0,
        // while the overall boot and session counts stay as they were.
        if (m_data != null && MonoSingleton<Evrario.Server>.Instance.IsNewVersion)
        {
            SetValue(SESSION_COUNT_THIS_VERSION, 0);
            SetValue(BOOT_COUNT_THIS_VERSION, 0);
        }
    }
}
