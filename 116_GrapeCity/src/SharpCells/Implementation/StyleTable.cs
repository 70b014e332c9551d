/*
 * Keeps a workbook's styles both in insertion order and by name, and creates, redefines and
 * removes them together with their xf records. Looking up a missing name adds the two hyperlink
 * built-ins on demand. Creating a style over an existing name replaces a user style. For a
 * built-in style, it edits the style in place and then pushes the change into every cell xf whose
 * parent style has that name. Add and Remove keep the list, the name table and the xf table in
 * step.
 */
using System;
using System.Collections;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation
{
	internal class StyleTable : IEnumerable
	{
		private WorkbookData workbook;
		/// <summary>
		/// Insertion-ordered list used by the int indexer, Count and enumeration. The names table
		/// maps each name to these same objects.
		/// </summary>
		private ArrayList styles = new ArrayList();
		private Hashtable names = new Hashtable();

		public StyleTable(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		internal WorkbookData Workbook
		{
			get {return workbook;}
		}

		public int Count
		{
			get {return styles.Count;}
		}

		public StyleData this[string name]
		{
			get
			{
				// Only "Hyperlink" and "Followed Hyperlink" are created on demand. Any other
				// missing name returns null from the Hashtable.
				if(!names.Contains(name))
				{
					if(name == "Hyperlink")
						CreateBuiltInStyle(name, workbook.XfTable.GetHyperlinkStyle());
					else if(name =="Followed Hyperlink")
						CreateBuiltInStyle("Followed Hyperlink", workbook.XfTable.GetFollowedHyperlinkStyle());
				}
				return (StyleData) names[name];
			}
		}

		public bool Contains(string name)
		{
			return names.Contains(name);
		}

		public StyleData this[int index]
		{
			get {return (StyleData) styles[index];}
		}

		private void Redefine(string name)
		{
			// Replaces the named style with a copy of Normal. When the name is Normal itself, the
			// lookup returns the same object and nothing changes.
			StyleData normal = this["Normal"];
			if (normal == (StyleData)names[name])
				return;
			Remove(name);
			Create(name, normal);
		}

		/// <summary>Create a new user defined style</summary>
		/// <param name="name">The name of style</param>
		public void Create(string name)
		{
			// An existing name is reset to a copy of Normal rather than to a fresh default xf.
			if (names.Contains(name))
			{
				Redefine(name);
				return;
			}
			// Create a new xf and style record
			XfTable.StyleXfData xfImpl = new XfTable.StyleXfData();
			// A fresh style gets a new font and the General number format. Its xf data is added to
			// the xf table before it is wrapped.
			xfImpl.Font = workbook.FontTable.CreateFont();
			xfImpl.NumberFormat = workbook.NumberFormatTable["General"];
			Workbook.XfTable.AddNewItem(xfImpl);
			StyleXf styleXf = new StyleXf(Workbook.XfTable, xfImpl);
			UserStyleData styleData = new UserStyleData(name, styleXf);
			Add(styleData);
		}

		/// <summary>Create a new user defined style, based on another style</summary>
		/// <param name="name">The name of style</param>
		/// <param name="basedOn">Copy properties from this style</param>
		public void Create(string name, StyleData basedOn)
		{
			if (names.Contains(name))
			{
				StyleData founded = (StyleData)names[name];
				// A user style is dropped and rebuilt. After Remove the name is gone, so the
				// recursive call takes the clone path below.
				if (founded is UserStyleData)
				{
					Remove(name);
					Create(name, basedOn);
				}
				else
				{
					// A built-in style keeps its identity. Its xf data is edited first, and the
					// cell update then reads the edited values, so this order matters.
					EditBuiltInStyle(founded, basedOn);
					UpdateExistingCellXfs(founded, name);
				}

				return;
			}

			// The new style gets its own cloned xf data object instead of basedOn's.
			XfTable.StyleXfData xfImpl = (XfTable.StyleXfData)basedOn.StyleXf.impl.Clone();
			Workbook.XfTable.AddNewItem(xfImpl);
			StyleXf styleXf = new StyleXf(Workbook.XfTable, xfImpl);
			UserStyleData styleData = new UserStyleData(name, styleXf);
			Add(styleData);
		}

		/// <summary>When the style with the specified <i>name</i> has been changed it updates all cells with this style</summary>
		/// <param name="style">The new value of the <i>style</i></param>
		/// <param name="name">The name of the <i>style</i></param>
		private void UpdateExistingCellXfs(StyleData style, string name)
		{
			XfTable xfTable = workbook.XfTable;
			// The style's own xf, already edited by EditBuiltInStyle, is the source of every
			// copied value.
			StyleXf basedOn = xfTable[(BuiltInStyleData)style];
			// Update all xf records with specified name
			for (int i = 0; i < xfTable.Count; i++)
			{
				XfTable.XfData xf = xfTable.GetImpl(i);
				// Skip style xf records
				if (xf.IsStyle == true) continue;

				// Every non-style entry is treated as cell xf data. Only entries whose parent
				// style has this name are changed.
				XfTable.CellXfData cellXf = (XfTable.CellXfData)xf;
				if (cellXf.Parent.Style.Name != name) continue;

				// A category is copied only when the style includes it and the cell has not set it
				// itself (its Used flag is false), so explicit cell formatting survives.
				if(basedOn.IncludeAlignment &&  cellXf.UsedTextFormat == false)
				{
					cellXf.HAlign = basedOn.HAlign;
					cellXf.VAlign = basedOn.VAlign;
				}

				if (basedOn.IncludeBorders && cellXf.UsedBorders == false)
				{
                    // The arrays are cloned so that the cell and the style do not share one array.
                    cellXf.BorderColors = (int[])basedOn.impl.BorderColors.Clone();
                    cellXf.BorderLineStyles = (BorderLineStyle[])basedOn.impl.BorderLineStyles.Clone();
                    cellXf.BorderWeights = (BorderWeight[])basedOn.impl.BorderWeights.Clone();
				}

				if (basedOn.IncludeFont && cellXf.UsedFont == false)
				{
					// Font values are copied one by one into the cell's existing font object
					// rather than replacing that object.
					cellXf.Font.Background = basedOn.Font.Background;
					cellXf.Font.Bold = basedOn.Font.Bold;
					cellXf.Font.ColorIndex = basedOn.Font.ColorIndex;
					cellXf.Font.FontStyle = basedOn.Font.FontStyle;
					cellXf.Font.Italic = basedOn.Font.Italic;
					cellXf.Font.OutlineFont = basedOn.Font.OutlineFont;
					cellXf.Font.Shadow = basedOn.Font.Shadow;
					cellXf.Font.Size = basedOn.Font.Size;
					cellXf.Font.Strikethrough = basedOn.Font.Strikethrough;
					cellXf.Font.Subscript = basedOn.Font.Subscript;
					cellXf.Font.Superscript = basedOn.Font.Superscript;
					cellXf.Font.Underline = basedOn.Font.Underline;
				}

				if (basedOn.IncludeNumberFormat && cellXf.UsedNumberFormat == false)
				{
					cellXf.NumberFormat = basedOn.NumberFormat.Clone();
				}

				if (basedOn.IncludePatterns && cellXf.UsedPatterns == false)
				{
					cellXf.Pattern = basedOn.Interior.Pattern;
					cellXf.PatternBgColorIndex = basedOn.impl.PatternBgColorIndex;
					cellXf.PatternFgColorIndex = basedOn.impl.PatternFgColorIndex;
				}

				if (basedOn.IncludeProtection && cellXf.UsedProtection == false)
				{
					// The Style bit is masked out of the copied protection flags. EditBuiltInStyle
					// copies them unmasked.
					cellXf.Protection = basedOn.Protection & ~XfTypeProtection.Style;
					cellXf.Locked = basedOn.Locked;
				}

				if (basedOn.IncludeTextFormat && cellXf.UsedTextFormat == false)
				{
					cellXf.MergeCells = basedOn.MergeCells;
					cellXf.WrapText = basedOn.WrapText;
					cellXf.Indent = basedOn.Indent;
					cellXf.JustLast = basedOn.JustLast;
					cellXf.Orientation = basedOn.Orientation;
					cellXf.ReadingOrder = basedOn.ReadingOrder;
					cellXf.ShrinkToFit = basedOn.ShrinkToFit;
                    cellXf.UsedAttrib = basedOn.impl.UsedAttrib;
				}
			}
		}

		private void EditBuiltInStyle(StyleData style, StyleData basedOn)
		{
			// Copies into the built-in style's xf data only the categories that basedOn includes.
			// Other categories keep their values.
			XfTable.StyleXfData xfImpl = Workbook.XfTable.GetStyleImpl((BuiltInStyleData)style);
			StyleXf opt = basedOn.StyleXf;

			if (opt.IncludeAlignment)
			{
				xfImpl.HAlign = opt.HAlign;
				xfImpl.VAlign = opt.VAlign;
			}

			if (opt.IncludeBorders)
			{
                xfImpl.BorderColors = (int[])opt.impl.BorderColors.Clone();
                xfImpl.BorderLineStyles = (BorderLineStyle[])opt.impl.BorderLineStyles.Clone();
                xfImpl.BorderWeights = (BorderWeight[])opt.impl.BorderWeights.Clone();
			}

			if (opt.IncludeFont)
			{
				xfImpl.Font.Background = opt.Font.Background;
				xfImpl.Font.Bold = opt.Font.Bold;
				xfImpl.Font.ColorIndex = opt.Font.ColorIndex;
				xfImpl.Font.FontStyle = opt.Font.FontStyle;
				xfImpl.Font.Italic = opt.Font.Italic;
				xfImpl.Font.OutlineFont = opt.Font.OutlineFont;
				xfImpl.Font.Shadow = opt.Font.Shadow;
				xfImpl.Font.Size = opt.Font.Size;
				xfImpl.Font.Strikethrough = opt.Font.Strikethrough;
				xfImpl.Font.Subscript = opt.Font.Subscript;
				xfImpl.Font.Superscript = opt.Font.Superscript;
				xfImpl.Font.Underline = opt.Font.Underline;
			}

			if (opt.IncludeNumberFormat)
			{
				xfImpl.NumberFormat = opt.NumberFormat.Clone();
			}

			if (opt.IncludePatterns)
			{
				xfImpl.Pattern = opt.Interior.Pattern;
				xfImpl.PatternBgColorIndex = opt.impl.PatternBgColorIndex;
				xfImpl.PatternFgColorIndex = opt.impl.PatternFgColorIndex;
			}

			if (opt.IncludeProtection)
			{
				xfImpl.Protection = opt.Protection;
				xfImpl.Locked = opt.Locked;
			}

			if (opt.IncludeTextFormat)
			{
				xfImpl.MergeCells = opt.MergeCells;
				xfImpl.WrapText = opt.WrapText;
				xfImpl.Indent = opt.Indent;
				xfImpl.JustLast = opt.JustLast;
				xfImpl.Orientation = opt.Orientation;
				xfImpl.ReadingOrder = opt.ReadingOrder;
				xfImpl.ShrinkToFit = opt.ShrinkToFit;
                xfImpl.UsedAttrib = opt.impl.UsedAttrib;
			}
		}

		public void CreateBuiltInStyle(string name, StyleXf xf)
		{
			if (names.Contains(name))
			{
				// A duplicate name throws ArgumentOutOfRangeException before anything is added.
				throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture,Resources.GetString("AlreadyAdded"),
                                        "Built-in style " + name));
			}

			StyleData style = new BuiltInStyleData(BuiltInStyles.DefineStyle(name), 0xff, xf) { Name = name };
			Add(style);
		}

		/// <summary>Removes the style from the workbook</summary>
		/// <param name="name">The name of the style</param>
		public void Remove(string name)
		{
			// Expects the name to be present. The xf data leaves the xf table before the style
			// leaves both collections.
			StyleData style = (StyleData)names[name];
			Workbook.XfTable.Remove(style.StyleXf.impl);
			styles.Remove(style);
			names.Remove(name);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return styles.GetEnumerator();
		}

		void Add(StyleData styleData)
		{
			// Hashtable.Add throws on a duplicate name before the list is touched, so both
			// collections stay in step.
			names.Add(styleData.Name, styleData);
			styles.Add(styleData);
		}
	}
}
