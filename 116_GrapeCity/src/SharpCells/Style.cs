using System;
using Implementation = GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Represents a Style.
	/// </summary>
	/// <remarks>
	/// Provides methods and properties relating to a style.
	/// </remarks>
	internal sealed class Style
	{
		/// <summary>
		/// Internal so that Styles.Add can pass this style data on as the base of a new style.
		/// </summary>
		internal Implementation.StyleData impl;

		internal Style(Implementation.StyleData impl)
		{
			// Rejects null at construction, so members never need to check impl.
			if (impl == null)
				throw new ArgumentNullException("impl");
			this.impl = impl;
		}

		/// <summary>
		/// Returns a Borders collection representing all four borders for the specified Style object.
		/// </summary>
		public Borders Borders
		{
			get
			{
				return new Borders(this.impl.StyleXf.Borders);
			}
		}

		/// <summary>
		/// Indicates whether style is built in style.
		/// </summary>
		public bool BuiltIn
		{
			// Built-in status depends only on the runtime type of the style data.
			get { return this.impl is Implementation.BuiltInStyleData; }
		}

		/// <summary>
		/// Get style's Font.
		/// </summary>
		public Font Font
		{
			get { return new Font(this.impl.StyleXf.Font); }
		}

		/// <summary>
		/// bool value indicating whether cell's formula is hidden.
		/// </summary>
		public bool FormulaHidden
		{
			get { return this.impl.StyleXf.Hidden; }
			set { this.impl.StyleXf.Hidden = value; }
		}

		/// <summary>
		/// Specifies the horizontal alignment within the specified range.
		/// </summary>
		public HAlign HorizontalAlignment
		{
			get { return this.impl.StyleXf.HAlign; }
			set { this.impl.StyleXf.HAlign = value; }
		}

		/// <summary>
		/// Specifies the vertical alignment within the specified range.
		/// </summary>
		public VAlign VerticalAlignment
		{
			get { return this.impl.StyleXf.VAlign; }
			set { this.impl.StyleXf.VAlign = value; }
		}

		/// <summary>
		/// Increases the indent level for the text in the object by one each time this property is set to true and decreases the indent level by one each time this property is set to false.
		/// </summary>
		public bool AddIndent
		{
			get { return this.impl.StyleXf.AddIndent; }
			set { this.impl.StyleXf.AddIndent = value; }
		}

		/// <summary>
		/// Indicates whether to include the alignment settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludeAlignment
		{
			get { return this.impl.StyleXf.IncludeAlignment; }
			set { this.impl.StyleXf.IncludeAlignment = value; }
		}

		/// <summary>
		/// Indicates whether to include the border settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludeBorder
		{
			get { return this.impl.StyleXf.IncludeBorders; }
			set { this.impl.StyleXf.IncludeBorders = value; }
		}

		/// <summary>
		/// Indicates whether to include font settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludeFont
		{
			get { return this.impl.StyleXf.IncludeFont; }
			set { this.impl.StyleXf.IncludeFont = value; }
		}

		/// <summary>
		/// Indicates whether to include the number format settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludeNumber
		{
			get { return this.impl.StyleXf.IncludeNumberFormat; }
			set { this.impl.StyleXf.IncludeNumberFormat = value; }
		}

		/// <summary>
		/// Indicates whether to include the patterns settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludePatterns
		{
			get { return this.impl.StyleXf.IncludePatterns; }
			set { this.impl.StyleXf.IncludePatterns = value; }
		}

		/// <summary>
		/// Indicates whether to include the protection settings when applying a cell alignment to a range.
		/// </summary>
		public bool IncludeProtection
		{
			get { return this.impl.StyleXf.IncludeProtection; }
			set { this.impl.StyleXf.IncludeProtection = value; }
		}

		/// <summary>
		/// Specifies the indent level of text in the object.
		/// </summary>
		public int IndentLevel
		{
			get { return this.impl.StyleXf.Indent; }
			set { this.impl.StyleXf.Indent = value; }
		}

		/// <summary>
		/// Returns an Interior object that represents the interior of the specified object.
		/// </summary>
		public Interior Interior
		{
			get { return new Interior(this.impl.StyleXf.Interior); }
		}

		/// <summary>
		/// Indicates whether the style is locked.
		/// </summary>
		public bool Locked
		{
			get { return this.impl.StyleXf.Locked; }
			set { this.impl.StyleXf.Locked = value; }
		}

		/// <summary>
		/// Indicates whether to merge cells.
		/// </summary>
		public bool MergeCells
		{
			get { return this.impl.StyleXf.MergeCells; }
			set { this.impl.StyleXf.MergeCells = value; }
		}

		/// <summary>
		/// Returns the name of an object.
		/// </summary>
		public string Name
		{
			get { return this.impl.Name; }
		}

		/// <summary>
		/// Specifies the level of any rotation applied to the object.
		/// </summary>
		public int Orientation
		{
			get { return this.impl.StyleXf.Orientation; }
			set { this.impl.StyleXf.Orientation = value; }
		}

		/// <summary>
		/// Specifies the reading order of the specified object.
		/// </summary>
		public ReadingOrder ReadingOrder
		{
			get { return this.impl.StyleXf.ReadingOrder; }
			set { this.impl.StyleXf.ReadingOrder = value; }
		}

		/// <summary>
		/// Indicates whether to reduce the apparent size of characters to fit the cell width.
		/// </summary>
		public bool ShrinkToFit
		{
			get { return this.impl.StyleXf.ShrinkToFit; }
			set { this.impl.StyleXf.ShrinkToFit = value; }
		}

		/// <summary>
		/// Returns the parent style for the specified style.
		/// </summary>
		public string Value
		{
			// Returns the style name, the same value as Name.
			get { return this.Name; }
		}

		/// <summary>
		/// Indicates whether style's text is wrapped.
		/// </summary>
		public bool WrapText
		{
			get { return this.impl.StyleXf.WrapText; }
			set { this.impl.StyleXf.WrapText = value; }
		}

		/// <summary>
		/// Deletes a Style object from the specified Workbook object.
		/// </summary>
		public void Delete()
		{
			// Removes the style by name; this wrapper still holds the removed data afterwards.
			this.impl.Workbook.StyleTable.Remove(this.Name);
		}
	}
}
