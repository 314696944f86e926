using System;
using System.Globalization;

/// <summary>
/// Server times are UTC strings such as "2014-03-01T12:00:00.000Z". The local clock is corrected by the
/// offset to the last server time seen, so countdowns do not depend on the device clock.
/// </summary>
public static class TimeUtil
{
	private const string SERVER_FORMAT = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

	private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static TimeSpan _serverOffset = TimeSpan.Zero;

	public static void UpdateCurrentServerTime(DateTime serverNow)
	{
		_serverOffset = serverNow - DateTime.UtcNow;
	}

	public static DateTime GetCorrectedUTCNow()
	{
		return DateTime.UtcNow + _serverOffset;
	}

	public static bool IsParsableToDateTime(string value)
	{
		DateTime result;
		return TryParse(value, out result);
	}

	/// <summary>
	/// A missing or unreadable time gives DateTime.MinValue.
	/// </summary>
	public static DateTime ParseToDateTime(string value)
	{
		DateTime result;
		return TryParse(value, out result) ? result : DateTime.MinValue;
	}

	public static string DateTimeServerString(DateTime time)
	{
		return time.ToString(SERVER_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC.
	/// </summary>
	public static long GetTimeStamp(DateTime time)
	{
		return (long)(time - _epoch).TotalSeconds;
	}

	/// <summary>
	/// Rounds down to a multiple of range: 130 with range 60 gives 120.
	/// </summary>
	public static int GetTimeRange(float time, int range)
	{
		return ((int)time / range) * range;
	}

	/// <summary>
	/// The two largest units: "2d 5h", "3h 12m", "4m 9s", "7s".
	/// </summary>
	public static string SecondsToString(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		if (span.Days > 0)
		{
			return span.Days + "d " + span.Hours + "h";
		}
		if (span.Hours > 0)
		{
			return span.Hours + "h " + span.Minutes + "m";
		}
		if (span.Minutes > 0)
		{
			return span.Minutes + "m " + span.Seconds + "s";
		}
		return span.Seconds + "s";
	}

	/// <summary>
	/// The largest unit only: "2d", "3h", "4m", "7s".
	/// </summary>
	public static string SecondsToRoundString(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		if (span.Days > 0)
		{
			return span.Days + "d";
		}
		if (span.Hours > 0)
		{
			return span.Hours + "h";
		}
		if (span.Minutes > 0)
		{
			return span.Minutes + "m";
		}
		return span.Seconds + "s";
	}

	private static bool TryParse(string value, out DateTime result)
	{
		if (string.IsNullOrEmpty(value))
		{
			result = DateTime.MinValue;
			return false;
		}
		return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result);
	}
}
