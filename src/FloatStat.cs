using UnityEngine;

/// <summary>
/// A float value kept between a lower and an upper bound; baseValue is the value it starts from.
/// </summary>
public class FloatStat
{
	public float baseValue;
	public float lowerBound;
	public float upperBound;
	float value;

	public FloatStat (float value, float lowerBound, float upperBound)
	{
		this.lowerBound = lowerBound;
		this.upperBound = upperBound;
		baseValue = value;
		Value = value;
	}

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp (value, lowerBound, upperBound); }
	}
}
