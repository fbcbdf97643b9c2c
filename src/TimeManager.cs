using UnityEngine;
using System.Collections;

// Game speed: dialogs stop time while they show, and big moments slow it for a moment.
public class TimeManager : MonoBehaviour
{
	public static TimeManager Instance { get; private set; }

	bool boolStop;
	float slowRate = 1;
	float slowEnd;

	void Awake()
	{
		Instance = this;
		// A scene starts at full speed even if the last one was left paused or slowed.
		Time.timeScale = 1;
	}

	public void Stop(bool b)
	{
		boolStop = b;
		Apply();
	}

	// Runs at rate (0.1 is a tenth of normal speed) for time seconds of real time; a new slow
	// never cuts short one that runs longer.
	public void Slow(float rate, float time)
	{
		slowRate = rate;
		slowEnd = Mathf.Max(slowEnd, Time.realtimeSinceStartup + time);
		Apply();
	}

	void Update()
	{
		if (slowRate != 1 && Time.realtimeSinceStartup >= slowEnd)
		{
			slowRate = 1;
			Apply();
		}
	}

	void Apply()
	{
		Time.timeScale = boolStop ? 0 : slowRate;
	}
}
