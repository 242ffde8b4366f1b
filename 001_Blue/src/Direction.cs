/*
 * Compass directions as single-bit flags that combine with bitwise OR; All is its own bit, not the
 * union of the others.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// directions as flags!
/// </summary>
[Flags]
public enum Direction
{
	None = 0,
	East = 1,
	West = 2,
	North = 4,
	South = 8,
	NorthWest = 16,
	NorthEast = 32,
	SouthWest = 64,
	SouthEast = 128,
	All = 256
}
