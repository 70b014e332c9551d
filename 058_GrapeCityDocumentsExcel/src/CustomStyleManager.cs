using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Represents the collection of table, slicer and pivot styles and provides access to each style object.
	/// </summary>
	internal class CustomStyleManager : IStyleCollection2
	{
		private StyleSheet styleSheet;
		private TableStyleOptions styleOptions;

		private readonly int maxStyleCount = 1000;
		private readonly string tableStylePrefix = "Table Style ";
		private readonly string slicerStylePrefix = "Slicer Style ";
		private readonly string pivotStylePrefix = "Pivot Style ";

		public StyleSheet NumberFormatTable
		{
			get { return this.styleSheet; }
			set { this.styleSheet = value; }
		}

		public TableStyleOptions DefaultStyleTable
		{
			get { return this.styleOptions; }
			set { this.styleOptions = value; }
		}

		public string FontName
		{
			get { return this.DefaultStyleTable.TableStyle; }
			// Names not in the collection are stored as null, so the default never points at a
			// missing style; the two setters below follow the same rule.
			set { this.DefaultStyleTable.TableStyle = this.ContainsStyle(value) ? value : null; }
		}

		public string NameFormula
		{
			get { return this.DefaultStyleTable.SlicerStyle; }
			set { this.DefaultStyleTable.SlicerStyle = this.ContainsStyle(value) ? value : null; }
		}

		public string NameComment
		{
			get { return this.DefaultStyleTable.PivotStyle; }
			set { this.DefaultStyleTable.PivotStyle = this.ContainsStyle(value) ? value : null; }
		}

		public CustomStyleManager(ISheetCore sheet)
		{
			this.NumberFormatTable = sheet as StyleSheet;
			this.DefaultStyleTable = new TableStyleOptions(this);
		}

		private TableStyleDefinition CloneStyle(TableStyleDefinition prototype)
		{
			if (prototype == null)
				return null;

			var clone = new TableStyleDefinition();
			foreach (TableStyleElement2 element in prototype.Elements)
			{
				// Each element's format is copied into the column styles, and DxfIndex points at
				// that new entry, so the clone never shares a format index with the prototype.
				this.NumberFormatTable.AddColumnStyle(element.GetFormat(prototype.IsVisible));
				clone.Elements.Add(new TableStyleElement2(this, true)
				{
					DxfIndex = this.NumberFormatTable.ColumnStyleCount - 1,
					Size = element.Size,
					ElementType = element.ElementType,
				});
			}

			clone.IsVisible = prototype.IsVisible;
			clone.Name = prototype.Name;
			clone.IsPivot = prototype.IsPivot;
			clone.ShowRowStripes = prototype.ShowRowStripes;
			clone.ShowColumnStripes = prototype.ShowColumnStripes;

			return clone;
		}

		/// <summary>
		/// Adds a new style to the collection.
		/// </summary>
		/// <param name="name">
		/// The name of the new style.
		/// </param>
		/// <param name="prototypeName">
		/// The name of an existing style. This parameter optional.<para>If specified, the style elements of the existing style are applied to the new style.</para>
		/// </param>
		/// <returns>
		/// The new style.
		/// <para>If the <paramref name="name"/> has been used for another style, return null.</para>
		/// </returns>
		public TableStyleDefinition AddStyle(string name, string prototypeName = null)
		{
			if (this.ContainsStyle(name))
				return null;

			// An unknown prototypeName makes FindStyle return null and CloneStyle pass it on, so
			// null is returned and nothing is added.
			var style = prototypeName != null ? this.CloneStyle(this.FindStyle(prototypeName)) : new TableStyleDefinition();
			if (style == null)
				return null;
			style.Name = name;
			// Styles added here are custom: IsVisible false marks them as not built-in, so
			// RemoveStyle accepts them and their formats are read from column styles.
			style.IsVisible = false;
			style.IsPivot = false;
			style.ShowRowStripes = true;
			this.DefaultStyleTable.Context.Add(style);

			return style;
		}

		/// <summary>
		/// Deletes the style from the collection.
		/// </summary>
		/// <param name="name">
		/// The name of the style to be deleted.
		/// </param>
		/// <exception cref="InvalidOperationException">
		/// The style is a built-in style.
		/// </exception>
		public bool RemoveStyle(string name)
		{
			// IsVisible marks a style as built-in, and built-in styles may not be removed; an
			// unknown name falls through and Remove returns its own result.
			if (this.IsBuiltInStyle(name))
				throw new System.InvalidOperationException(ResourceStrings.ExceptionTableDeleteStyle2);

			return this.DefaultStyleTable.Context.Remove(name);
		}

		/// <summary>
		/// Determines whether the specified style is in the collection.
		/// </summary>
		/// <param name="name">
		/// The name of the style to determine.
		/// </param>
		/// <returns>
		/// Returns true if a style with the specified name is in the collection; otherwise, false.
		/// </returns>
		public bool ContainsStyle(string name)
		{
			return this.DefaultStyleTable.Context.Contains(name);
		}

		public string NextTableStyleName()
		{
			// Tries suffixes 1 to 1000 in order and returns the first free name, e.g. "Table Style
			// 3" when 1 and 2 are taken; empty string when all are used.
			for (var index = 1; index <= maxStyleCount; index++)
			{
				var styleName = this.tableStylePrefix + index.ToString();
				if (!this.ContainsStyle(styleName))
				{
					return styleName;
				}
			}

			return string.Empty;
		}

		public string NextSlicerStyleName()
		{
			for (var index = 1; index <= maxStyleCount; index++)
			{
				var styleName = this.slicerStylePrefix + index.ToString();
				if (!this.ContainsStyle(styleName))
				{
					return styleName;
				}
			}

			return string.Empty;
		}

		public string NextPivotStyleName()
		{
			for (var index = 1; index <= maxStyleCount; index++)
			{
				var styleName = this.pivotStylePrefix + index.ToString();
				if (!this.ContainsStyle(styleName))
				{
					return styleName;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Determines whether the specified style is a built-in style.
		/// </summary>
		public bool IsBuiltInStyle(string name)
		{
			// Built-in means the style exists and is visible; a missing name gives false.
			return this.FindStyle(name) != null && this.FindStyle(name).IsVisible;
		}

		/// <summary>
		/// Returns the style elements of the style specified by the index. If the <paramref name="index"/> is invalid, returns null.
		/// </summary>
		public List<GrapeCity.Documents.Excel.Core.Style.TableStyleElement> GetStyleElements(int index)
		{
			// An out-of-range index gives null here, whereas FindStyle(int) throws.
			if (index < 0 || index >= this.DefaultStyleTable.Context.Count)
				return null;

			var style = this.DefaultStyleTable.Context[index];
			return this.GetStyleElements(style.Name);
		}

		/// <summary>
		/// Returns the style elements of the style specified by the name. If the <paramref name="name"/> is invalid, returns null.
		/// </summary>
		public List<GrapeCity.Documents.Excel.Core.Style.TableStyleElement> GetStyleElements(string name)
		{
			var style = this.FindStyle(name);
			if (style == null) return null;
			var elements = new List<GrapeCity.Documents.Excel.Core.Style.TableStyleElement>();
			foreach (TableStyleElement2 element in style.Elements)
			{
				CellFormat3 format = null;
				// Built-in styles keep their formats in the default styles and custom ones in the
				// column styles, so DxfIndex must be read against the matching table.
				if (style.IsVisible)
				{
					format = this.NumberFormatTable.GetDefaultStyle(element.DxfIndex);
				}
				else
				{
					format = this.NumberFormatTable.GetColumnStyle(element.DxfIndex);
				}
				elements.Add(new GrapeCity.Documents.Excel.Core.Style.TableStyleElement()
				{
					Priority = element.Size,
					ElementType = element.ElementType,
					Format = format,
				});
			}

			return elements;
		}

		/// <summary>
		/// Gets the style object whose name is specified by the name.
		/// </summary>
		public TableStyleDefinition FindStyle(string name)
		{
			return this.DefaultStyleTable.Context[name];
		}

		/// <summary>
		/// Gets the style object at the specified index.
		/// </summary>
		public TableStyleDefinition FindStyle(int index)
		{
			if (index < 0 || index >= this.DefaultStyleTable.Context.Count)
			{
				throw new System.IndexOutOfRangeException(ResourceStrings.ExceptionOutOfRangeIndex2);
			}

			return this.DefaultStyleTable.Context[index];
		}

		/// <summary>
		/// Copies the specified custom style to the style collection of a target workbook.
		/// </summary>
		/// <param name="name">
		/// The name of the existing style in this collection.
		/// </param>
		/// <param name="targetStyles">
		/// The style collection in a target workbook.
		/// </param>
		/// <returns>
		/// The name of the style in the <paramref name="targetStyles"/>. If the target collection already has a style named <paramref name="name"/>, the new style gets a new unique name.
		/// </returns>
		public string CopyStyleTo(string name, IStyleCollection2 targetStyles)
		{
			string result = name;
			var style = this.FindStyle(name);
			// Only custom styles are copied; for a missing or built-in style the name comes back
			// unchanged and nothing is added to the target.
			if (style != null && !style.IsVisible)
			{
				if (targetStyles.ContainsStyle(name))
				{
					// ShowColumnStripes is taken as the slicer marker, matching the slicer style
					// that sets it, so this test must stay ahead of IsPivot.
					if (style.ShowColumnStripes)
					{
						result = targetStyles.NextSlicerStyleName();
					}
					else if (style.IsPivot)
					{
						result = targetStyles.NextPivotStyleName();
					}
					else
					{
						result = targetStyles.NextTableStyleName();
					}
				}

				var newStyle = style.CloneForSheet(targetStyles);
				// If the target has used up all 1000 suffixes the new name is an empty string and
				// the style is still added under it.
				newStyle.Name = result;
				targetStyles.DefaultStyleTable.Context.Add(newStyle);
			}

			return result;
		}
	}
}
