using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Time stamps (Unix seconds, UTC), MD5 hashes and the device battery level.
/// </summary>
public static class Helpers
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds since 1970-01-01 UTC, now.
    /// </summary>
    public static double GetTimeStamp()
    {
        return ConvertToUnixTimestamp(DateTime.UtcNow);
    }

    public static double ConvertToUnixTimestamp(DateTime date)
    {
        return (date.ToUniversalTime() - epoch).TotalSeconds;
    }

    /// <summary>
    /// The UTC time of a Unix time stamp, so it compares with DateTime.UtcNow.
    /// </summary>
    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        return epoch.AddSeconds(timestamp);
    }

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 bytes of the string.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        }
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Battery charge in percent (0-100); negative when the device does not report one.
    /// </summary>
    public static int GetBatteryLevel()
    {
        return (int)(SystemInfo.batteryLevel * 100f);
    }
}
