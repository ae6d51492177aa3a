using System;

[Flags]
public enum FeatureControls
{
	Triggers = 1,
}
