/*
 * Exposes a style's xf data through the IXf interface, passing most properties straight to the
 * shared impl object. Two nested views present borders and interior fill over the same impl arrays
 * and color indexes. They are created lazily and cached, and they convert between colors and
 * palette indexes through the workbook's color table. The Orientation and Indent setters check
 * their ranges. The Include properties return the impl's Used flags inverted.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal sealed class StyleXf : IXf
	{
		/// <summary>
		/// Border view. Its aggregate properties treat the 8 border entries as one value, and its
		/// indexed methods address a single entry.
		/// </summary>
		private class BordersImpl : IBorders
		{
			private StyleXf xf;

			public BordersImpl(StyleXf xf)
			{
				this.xf = xf;
			}

			public System.Drawing.Color Color
			{
				get
				{
					// Returns Color.Empty when the edges disagree on color, which ColorIndex
					// signals by returning -1.
					int index = ColorIndex;
					if (index != -1)
						return xf.table.Workbook.Colors[index];
					return System.Drawing.Color.Empty;
				}
				set
				{
					// Setting a color stores its palette index from the workbook's color table in
					// all 8 entries.
					ColorIndex = xf.table.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					int[] indexes = xf.impl.BorderColors;
					// The aggregate getters read the 8 entries and return the shared value only
					// when all of them agree. For example, if every index is 10 the result is 10,
					// but if one entry is 12 the result is -1.
					int temp = indexes[0];
					for (int i = 1; i < 8; i++)
					{
						if ((int)indexes[i] != temp)
							return -1;
					}
					return temp;
				}
				set
				{
					int[] indexes = xf.impl.BorderColors;
					// Setting the aggregate writes the same value into all 8 entries.
					for (int i = 0; i < 8; i++)
						indexes[i] = value;
				}
			}

			public BorderLineStyle LineStyle
			{
				get
				{
					BorderLineStyle[] lineStyles = xf.impl.BorderLineStyles;
					BorderLineStyle temp = lineStyles[0];
					// As with ColorIndex, any mismatch yields Undefined.
					for (int i = 1; i < 8; i++)
					{
						if (lineStyles[i] != temp)
							return BorderLineStyle.Undefined;
					}
					return temp;
				}
				set
				{
					BorderLineStyle[] lineStyles = xf.impl.BorderLineStyles;
					for (int i = 0; i < 8; i++)
						lineStyles[i] = value;
				}
			}

			public BorderWeight Weight
			{
				get
				{
					BorderWeight[] weights = xf.impl.BorderWeights;
					BorderWeight temp = weights[0];
					for (int i = 1; i < 8; i++)
					{
						if (weights[i] != temp)
							return BorderWeight.Undefined;
					}
					return temp;
				}
				set
				{
					BorderWeight[] weights = xf.impl.BorderWeights;
					for (int i = 0; i < 8; i++)
						weights[i] = value;
				}
			}

			#region IBorders Members

			public System.Drawing.Color GetColor(BordersIndex index)
			{
				return xf.table.Workbook.Colors[GetColorIndex(index)];
			}

			public void SetColor(BordersIndex index, System.Drawing.Color color)
			{
				SetColorIndex(index, xf.table.Workbook.Colors.GetColorIndex(color));
			}

			public int GetColorIndex(BordersIndex index)
			{
				// The BordersIndex value is cast to int and used as the array position, so it must
				// fall within the impl array.
				return xf.impl.BorderColors[(int) index];
			}

			public void SetColorIndex(BordersIndex index, int colorIndex)
			{
                xf.impl.BorderColors[(int)index] = colorIndex;
			}

			public BorderLineStyle GetLineStyle(BordersIndex index)
			{
				return xf.impl.BorderLineStyles[(int)index];
			}

			public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
			{
				xf.impl.BorderLineStyles[(int)index] = lineStyle;
			}

			public BorderWeight GetWeight(BordersIndex index)
			{
				return xf.impl.BorderWeights[(int)index];
			}

			public void SetWeight(BordersIndex index, BorderWeight weight)
			{
				xf.impl.BorderWeights[(int)index] = weight;
			}

			#endregion
		}

		/// <summary>
		/// Interior view that maps fill colors and the pattern onto impl's pattern fields.
		/// </summary>
		private class InteriorImpl : IInterior
		{
			private StyleXf xf;

			public InteriorImpl(StyleXf xf)
			{
				this.xf = xf;
			}

			/// <summary>
			/// Color maps to the pattern's background index, and PatternColor maps to its
			/// foreground index.
			/// </summary>
			public System.Drawing.Color Color
			{
				get
				{
					return xf.table.Workbook.Colors[xf.impl.PatternBgColorIndex];
				}
				set
				{
					xf.impl.PatternBgColorIndex = xf.table.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					return xf.impl.PatternBgColorIndex;
				}
				set
				{
                    xf.impl.PatternBgColorIndex = value;
				}
			}

			/// <summary>
			/// Both accessors throw NotImplementedException.
			/// </summary>
			public BooleanWrapper InvertIfNegative
			{
				get
				{
					throw new System.NotImplementedException(string.Format(System.Globalization.CultureInfo.InvariantCulture,Resources.GetString("InvalidGet"), "InvertIfNegative is supported"));
				}
				set
				{
					throw new System.NotImplementedException(string.Format(System.Globalization.CultureInfo.InvariantCulture,Resources.GetString("InvalidSet"),"InvertIfNegative",GetType()));
				}
			}

			public Pattern Pattern
			{
				get
				{
			        return xf.impl.Pattern;
				}
				set
				{
                    xf.impl.Pattern = value;
				}
			}

			public System.Drawing.Color PatternColor
			{
				get
				{
					return xf.table.Workbook.Colors[xf.impl.PatternFgColorIndex];
				}
				set
				{
					xf.impl.PatternFgColorIndex = xf.table.Workbook.Colors.GetColorIndex(value);
				}
			}

			public int PatternColorIndex
			{
				get
				{
					return xf.impl.PatternFgColorIndex;
				}
				set
				{
					xf.impl.PatternFgColorIndex = value;
				}
			}
		}
		
		/// <summary>
		/// The xf data that every property reads and writes. The nested views and StyleTable reach
		/// it directly.
		/// </summary>
		internal XfTable.StyleXfData impl;
		private XfTable table;
		/// <summary>
		/// Built on first access and then reused. They read impl on every call, so they reflect its
		/// current values.
		/// </summary>
		private IBorders bordersImpl;
		private InteriorImpl interiorImpl;

		internal StyleXf(XfTable table, XfTable.StyleXfData impl)
		{
			this.impl = impl;
			this.table = table;
		}

		public StyleData Style
		{
			get{return impl.Style;}
			// Setting the style stores it on the impl; StyleData's constructor uses this to link
			// itself.
			set { impl.Style = value; }
		}

		public ReadingOrder ReadingOrder
		{
			get{return impl.ReadingOrder;}
			set { impl.ReadingOrder = value; }
		}

		public IFont Font
		{
			get{return impl.Font;}
		}

		public NumberFormat NumberFormat
		{
			get{return impl.NumberFormat;}
			set { impl.NumberFormat = value; }
		}

		public XfTypeProtection Protection
		{
			// Read-only here; StyleTable assigns protection on the impl directly.
			get{return impl.Protection;}
		}

		public bool Locked
		{
			get{return impl.Locked;}
			set { impl.Locked = value; }
		}

		public bool Hidden
		{
			get{return impl.Hidden;}
			set { impl.Hidden = value; }
		}

		public bool AddIndent
		{
			get{return impl.AddIndent;}
			set { impl.AddIndent = value; }
		}

		public HAlign HAlign
		{
			get{return impl.HAlign;}
			set { impl.HAlign = value; }
		}

		public bool WrapText
		{
			get{return impl.WrapText;}
			set { impl.WrapText = value; }
		}

		public VAlign VAlign
		{
			get{return impl.VAlign;}
			set { impl.VAlign = value; }
		}

		public int Orientation
		{
			get{return impl.Orientation;}
			set 
			{
				// Accepts -90 through 90 inclusive. Any nonzero angle also clears AddIndent: for
				// example, 45 stores 45 and sets AddIndent to false, while 0 leaves AddIndent
				// alone.
				if(value > 90 || value < -90)
					throw new System.ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture,Resources.GetString("Between"), "Orientation", -90, 90));
				impl.Orientation = value;
				if(value != 0)
					AddIndent = false;
			}
		}

		public bool JustLast
		{
			get{return impl.JustLast;}
			set { impl.JustLast = value; }
		}

		public int Indent
		{
			get{return impl.Indent;}
			set 
			{
				// Accepts 0 through 15 inclusive. A value such as 16 or -1 throws
				// ArgumentOutOfRangeException.
				if(value < 0 || value > 15)
					throw new System.ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture,Resources.GetString("Between"), "Indent", 0, 15));
				impl.Indent = value;
			}
		}

		public bool ShrinkToFit
		{
			get{return impl.ShrinkToFit;}
			set { impl.ShrinkToFit = value; }
		}

		public bool MergeCells
		{
			get{return impl.MergeCells;}
			set { impl.MergeCells = value; }
		}

		#region IXf Members

		public IBorders Borders
		{
			get 
			{
				if(bordersImpl == null)
					bordersImpl = new BordersImpl(this);
				return bordersImpl;
			}
		}

		public IInterior Interior
		{
			get 
			{
				if(interiorImpl == null)
					interiorImpl = new InteriorImpl(this);
				return interiorImpl;
			}
		}

		#endregion

		public bool IsStyle
		{
			get{return impl.IsStyle;}
		}

		#region feat.cpp
		/// <summary>
		/// Raw flag set behind the Include properties. StyleTable copies it as a whole along with
		/// the text format.
		/// </summary>
		public XfUsedAttrib UsedAttrib
		{
			get{return impl.UsedAttrib;}
		}

		/// <summary>
		/// Each Include property is the negation of a Used flag on impl. True means the style
		/// supplies that category, and StyleTable checks this condition before copying the category
		/// into cells.
		/// </summary>
		public bool IncludeBackground
		{
			get { return !impl.UsedBackground; }
			set { impl.UsedBackground = !value; }
		}

		public bool IncludeAlignment
		{
			get { return !impl.UsedTextFormat; }
			set { impl.UsedTextFormat = !value; }
		}

		public bool IncludePatterns
		{
			get { return !impl.UsedPatterns; }
			set { impl.UsedPatterns = !value; }
		}

		public bool IncludeBorders
		{
			get { return !impl.UsedBorders; }
			set { impl.UsedBorders = !value; }
		}

		public bool IncludeFont
		{
			get { return !impl.UsedFont; }
			set { impl.UsedFont = !value; }
		}

		public bool IncludeNumberFormat
		{
			get { return !impl.UsedNumberFormat; }
			set { impl.UsedNumberFormat = !value; }
		}

		public bool IncludeProtection
		{
			get { return !impl.UsedProtection; }
			set { impl.UsedProtection = !value; }
		}

		public bool IncludeTextFormat
		{
			get { return !impl.UsedTextFormat; }
			set { impl.UsedTextFormat = !value; }
		}
		#endregion

		public int Index
		{
			get{return impl.Index;}
		}

		public WorkbookData Workbook
		{
			get{return table.Workbook;}
		}
	}
}
