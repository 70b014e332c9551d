using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies which content is antialiased.
	/// </summary>
	public enum AntiAliasing
	{
		/// <summary>
		/// All content is antialiased.
		/// </summary>
		All,

		/// <summary>
		/// No content is antialiased.
		/// </summary>
		None,

		/// <summary>
		/// Only text is antialiased.
		/// </summary>
		Text,

		/// <summary>
		/// Only graphics are antialiased.
		/// </summary>
		Graphics
	}

	/// <summary>
	/// Specifies the kind of change that was made.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// No change.
		/// </summary>
		None,

		/// <summary>
		/// Repaint is required.
		/// </summary>
		Repaint,

		/// <summary>
		/// Relayout is required.
		/// </summary>
		Relayout,

		/// <summary>
		/// Reprocessing is required.
		/// </summary>
		Reprocess,

		/// <summary>
		/// An action was triggered.
		/// </summary>
		Action
	}

	/// <summary>
	/// Specifies characteristics of a report item.
	/// </summary>
	[Flags]
	public enum Characteristics
	{
		/// <summary>
		/// No characteristics.
		/// </summary>
		None = 0,

		/// <summary>
		/// Item has delayed content.
		/// </summary>
		HasDelayedContent = 1,

		/// <summary>
		/// Item is cumulative.
		/// </summary>
		IsCumulative = 2,

		/// <summary>
		/// Item has delayed visibility.
		/// </summary>
		HasDelayedVisibility = 4,

		/// <summary>
		/// Item has document map path.
		/// </summary>
		HasDocumentMapPath = 8
	}

	/// <summary>
	/// Specifies whether the item appears in data output.
	/// </summary>
	public enum DataElementOutput
	{
		/// <summary>
		/// Item is output.
		/// </summary>
		Output,

		/// <summary>
		/// Item is not output.
		/// </summary>
		NoOutput,

		/// <summary>
		/// Only the contents of the item are output.
		/// </summary>
		ContentsOnly
	}

	/// <summary>
	/// Specifies how data elements are written.
	/// </summary>
	public enum DataElementStyle
	{
		/// <summary>
		/// Data is written as attributes.
		/// </summary>
		AttributeNormal,

		/// <summary>
		/// Data is written as elements.
		/// </summary>
		ElementNormal
	}
}
