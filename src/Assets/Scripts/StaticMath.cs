// The game's own formatting helpers (missing from the sources), written from their callers: prices, distances and times as texts.
using System;

public static class StaticMath
{
	// 12500 -> "12 500"
	public static string FormatPrice(int value)
	{
		string digits = Math.Abs(value).ToString();
		string result = string.Empty;
		for (int i = 0; i < digits.Length; i++)
		{
			if (i > 0 && (digits.Length - i) % 3 == 0)
				result += " ";
			result += digits[i];
		}
		return value < 0 ? "-" + result : result;
	}

	public static string formatDistance(int distance)
	{
		return FormatPrice(distance);
	}

	// seconds -> "mm : ss", or "hh : mm : ss" from one hour
	public static string formatTime(float seconds)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(0f, seconds));
		if (time.TotalHours >= 1)
			return string.Format("{0:00} : {1:00} : {2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		return string.Format("{0:00} : {1:00}", time.Minutes, time.Seconds);
	}

	// "02:05:09"
	public static string FormatTimeInHoursMinutesSecondsShort(TimeSpan time)
	{
		time = Positive(time);
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	// "02h 05m 09s"
	public static string FormatTimeInHoursMinutesSeconds(TimeSpan time)
	{
		time = Positive(time);
		return string.Format("{0:00}h {1:00}m {2:00}s", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	// "65:09"
	public static string FormatTimeLeftInMinutessAndSeconds(TimeSpan time)
	{
		time = Positive(time);
		return string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
	}

	// "02h05"
	public static string FormatTimeLeftInHoursAndMinutes(TimeSpan time)
	{
		time = Positive(time);
		return string.Format("{0:00}h{1:00}", (int)time.TotalHours, time.Minutes);
	}

	private static TimeSpan Positive(TimeSpan time)
	{
		return time.CompareTo(TimeSpan.Zero) < 0 ? TimeSpan.Zero : time;
	}
}
