/*
 * Keeps running average reaction, switching and typing times for each player. Callers report
 * samples through the static On* methods and read averages through the Get* methods, always
 * indexed by player id. Awake builds exactly two Metric slots, so only ids 0 and 1 are valid.
 * Reset zeroes every slot, and an average with no samples reads as 0.
 */
using UnityEngine;


public class MetricsManager : Singleton<MetricsManager> {

	private class Metric
	{
		private float reactingSum;
		private int reactingCount;
		private float switchingSum;
		private int switchingCount;
		private float typingSum;
		private int typingCount;

		public Metric()
		{
			
		}

		public void Reset()
		{
			reactingSum = 0;
			reactingCount = 0;
			switchingSum = 0;
			switchingCount = 0;
			typingSum = 0;
			typingCount = 0;
		}

		public float GetReactingTime()
		{
			return getAverage(reactingSum, reactingCount);
		}

		public void OnWordStarted(float time)
		{
			reactingSum += time;
			reactingCount++;
		}

		public float GetSwitchingTime()
		{
			return getAverage(switchingSum, switchingCount);
		}

		public void OnWordSwitched(float time)
		{
			switchingSum += time;
			switchingCount++;
		}

		public float GetTypingTime()
		{
			return getAverage(typingSum, typingCount);
		}

		/// <summary>
		/// Time spans the gaps between chars, so n chars add n - 1 samples: 5 chars over 2 seconds
		/// add 4 samples, which average 0.5 seconds.
		/// </summary>
		public void OnCharsTyped(int count, float time)
		{
			typingSum += time;
			typingCount += (count - 1);
		}

		private float getAverage(float sum, int count)
		{
			if(count == 0)
				return 0;
			else
				return sum / count;
		}
	}

	private Metric[] metrics;

	/// <summary>
	/// The array must be built here before any static call, because every static method indexes it.
	/// </summary>
	protected void Awake() {
		this.metrics = new Metric[] {
			new Metric(), new Metric()
		};
	}

	public static void Reset()
	{
		foreach (var metric in Instance.metrics)
			metric.Reset();
	}

	#region Reacting Time

	public static float GetReactingTime(int playerId)
	{
		return Instance.metrics[playerId].GetReactingTime();
	}

	public static void OnWordStarted(int playerId, float time)
	{
		Instance.metrics[playerId].OnWordStarted(time);
	}

	#endregion

	#region Switching Time

	public static float GetSwitchingTime(int playerId)
	{
		return Instance.metrics[playerId].GetSwitchingTime();
	}

	public static void OnWordSwitched(int playerId, float time)
	{
		Instance.metrics[playerId].OnWordSwitched(time);
	}

	#endregion

	#region Typing Time

	public static float GetTypingTime(int playerId)
	{
		return Instance.metrics[playerId].GetTypingTime();
	}

	public static void OnCharsTyped(int playerId, int count, float time)
	{
		Instance.metrics[playerId].OnCharsTyped(count, time);
	}

	#endregion
}
