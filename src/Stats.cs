/*
 * Collects float samples and, on Calculate, fills sum, min, max and average, returning itself so
 * ToString can be chained.
 */
using System.Collections.Generic;

public class Stats
{
	public float avg;
	public float min;
	public float max;
	public float sum;
	private List<float> values = new List<float>();

	public void AddValue(float val)
	{
		values.Add(val);
	}

	public Stats Calculate()
	{
		sum = 0;
		// With no values, min and max stay at -1 and avg becomes NaN from 0 / 0.
		min = -1;
		max = -1;

		foreach (float val in values)
		{
			sum += val;
			if (min == -1 || val < min)
				min = val;
			if (max == -1 || val > max)
				max = val;
		}

		avg = sum / values.Count;

		return this;
	}

	public override string ToString()
	{
		return "Avg: " + avg.ToString("0.00") + ", Min: " + min.ToString("0.00") + ", Max: " + max.ToString("0.00") + ", Sum: " + sum.ToString("0.00");
	}
}
