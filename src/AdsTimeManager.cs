/*
 * Keeps cooldown timers as timestamps in PlayerPrefs, one key per timer. SetTimer stamps the
 * current local time, and CdOver and CdSecondOver compare the elapsed time with a limit. An
 * expired timer is deleted, so the caller must call SetTimer again to start the next cooldown.
 */
using UnityEngine;
using System;

public class AdsTimeManager : Singleton<AdsTimeManager>
{
    bool HasTimer(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void SetTimer(string key)
    {
        // The time is stored in the current culture's format, which keeps no fractions of a
        // second, and GetTimer parses it back with Convert.ToDateTime.
        PlayerPrefs.SetString(key, DateTime.Now.ToString());
    }

    /// <summary>
    /// 判断cd是否结束
    /// </summary>
	public bool CdOver(string key, int minutes)
    {
        if (!HasTimer(key))
        {
            return true;
        }

        if ((DateTime.Now - GetTimer(key)).TotalMinutes > minutes)
        {
            DeleteTimer(key);
            return true;
        }

        return false;
    }

    public bool CdSecondOver(string key, int seconds)
    {
        if (!HasTimer(key))
        {
            return true;
        }

        if ((DateTime.Now - GetTimer(key)).TotalSeconds > seconds)
        {
            DeleteTimer(key);
            return true;
        }

        return false;
    }

    DateTime GetTimer(string key)
    {
        return Convert.ToDateTime(PlayerPrefs.GetString(key));
    }

    void DeleteTimer(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}
