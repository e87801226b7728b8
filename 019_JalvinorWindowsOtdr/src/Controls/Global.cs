/*
 * Defines the enums the graph controls share: flag bits for which chart elements draw, a drawing
 * size, and a grid line style.
 */
using System;
using System.Windows.Forms;

namespace Jalvinor.Windows.Otdr.Controls
{
	/// <summary>
	/// Flags for masking display of graph elements
	/// </summary>
	[Flags()]
	public enum GraphDisplayModes
	{
		/// <summary>
		/// Values are powers of two so they combine, for example Cursors | Grid = 5.
		/// </summary>
		None = 0,
		Cursors = 1,
		Events = 2,
		Grid = 4,
		Border = 8,
		Range = 16,
		LSALines = 32
	}

	/// <summary>
	/// Sizes at which graph can display
	/// </summary>
	public enum GraphSizeModes
	{
		Disabled = 0,
		FullSize,
		Mini
	}

	/// <summary>
	/// Types of gridlines to display on graph
	/// </summary>
	public enum GridLineStyles
	{
		Solid,
		Dotted,
		Grid,
		None
	}
}
