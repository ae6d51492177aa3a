/*
 * Bit flags, so values combine; None is zero and Skills is the first bit.
 */
using System;

[Flags]
public enum Unlockables
{
	None = 0,
	Skills = 1,
}
