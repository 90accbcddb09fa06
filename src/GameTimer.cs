/*
 * Counts up seconds while Running, adding Time.deltaTime each frame and raising OnTimerUpdate with
 * the total. Start and Stop only toggle Running, so a stopped timer resumes from its current
 * value. ResetTimer zeroes the time and also stops the timer.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	public delegate void Timer();
	public event Timer OnTimerReset;
	public event Timer OnTimerStop;
	public event Timer OnTimerStart;

	public delegate void TimerUpdate(float time);
	public event TimerUpdate OnTimerUpdate;

	public float CurrentTime { get; private set; }
	public bool Running { get; private set; }

	public void StartTimer()
	{
		Running = true;
		OnTimerStart?.Invoke();
	}

	public void StopTimer()
	{
		Running = false;
		OnTimerStop?.Invoke();
	}

	public void ResetTimer()
	{
		CurrentTime = 0;
		Running = false;
		OnTimerReset?.Invoke();
	}

	void Update()
	{
		if (!Running) return;
		CurrentTime += Time.deltaTime;
		OnTimerUpdate?.Invoke(CurrentTime);
	}
}
