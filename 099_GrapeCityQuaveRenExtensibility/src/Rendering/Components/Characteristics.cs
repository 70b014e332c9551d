using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Characteristics of a ReportItem.
	/// </summary>
	/// <remarks>
	/// This lets our render process know if the item has certain characteristics.
	/// Useful so we don't look for something that doesn't exist.
	/// </remarks>
	[Flags]
	public enum Characteristics
	{
		/// <summary>
		/// Default - no Characteristics.
		/// </summary>
		None = 0,
		/// <summary>
		/// Indicates the item has delayed content.
		/// </summary>
		/// <remarks>
		/// Our renderers will know to call Open and Close on the item's DelayedContentsRenderer..
		/// </remarks>
		HasDelayedContent = 1,
		/// <summary>
		/// Indicates the item is cumulative.
		/// </summary>
		/// <remarks>
		/// We need this for the CSSParser, since cumulative items have to be handled before their parent's children.
		/// </remarks>
		IsCumulative = 2,
		/// <summary>
		/// Indicates the item has delayed visibility. Its visibility cannot be determined immediately.
		/// </summary>
		HasDelayedVisibility = 4
	}
}
