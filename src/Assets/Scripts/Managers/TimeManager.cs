// The game's own clock (missing from the sources), written from its callers: the device time for cooldowns and daily resets,
// and the run clock of the runner in game time (Time.time) minus the pauses. It sits on the persistent DataManager object.
using UnityEngine;
using System;

public class TimeManager : MonoBehaviour
{
	private static TimeManager instance;

	private float startTime = -1f;
	private float pauseStartTime;
	private float pausedDuration;
	private bool isPaused;

	public static TimeManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public DateTime GetUnbiasedTime()
	{
		return DateTime.Now;
	}

	public void ResetTime()
	{
		startTime = -1f;
		pausedDuration = 0f;
		isPaused = false;
	}

	public void OnPlayerStartsRun()
	{
		startTime = Time.time;
		pausedDuration = 0f;
		isPaused = false;
	}

	public float GetStartTime()
	{
		return startTime;
	}

	public void PauseRun()
	{
		if (startTime < 0 || isPaused)
			return;
		isPaused = true;
		pauseStartTime = Time.time;
	}

	public void ResumeRun()
	{
		if (!isPaused)
			return;
		isPaused = false;
		pausedDuration += Time.time - pauseStartTime;
	}

	public float GetCurrentTime()
	{
		if (startTime < 0)
			return -1f;
		float now = isPaused ? pauseStartTime : Time.time;
		return now - startTime - pausedDuration;
	}
}
