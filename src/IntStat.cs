using UnityEngine;

/// <summary>
/// An int value kept between a lower and an upper bound.
/// </summary>
public class IntStat
{
	public int lowerBound;
	public int upperBound;
	int value;

	public IntStat (int value, int lowerBound, int upperBound)
	{
		this.lowerBound = lowerBound;
		this.upperBound = upperBound;
		Value = value;
	}

	public int Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp (value, lowerBound, upperBound); }
	}
}
