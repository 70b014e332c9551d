/*
 * Wraps an implementation-level conditional format so it can be read and changed through the API.
 * Formulas are exposed as text and parsed on assignment. Font, interior and borders are exposed
 * through private adapter classes that map palette indexes to colours. The read-only flag is taken
 * once from the parent collection's access mode and passed to every adapter, and each setter that
 * stores a value checks it before writing, so on a read-only condition those setters throw
 * NotSupportedException. Font members with no backing field on the wrapped font always throw.
 */
using System;
using System.Drawing;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class FormatCondition
	{
		/// <summary>
		/// The adapters are built from this object's Borders, Font and Interior parts, so their
		/// writes land in it.
		/// </summary>
		internal Implementation.FormatCondition impl;
		private FormatConditions parent;
		private Implementation.IBorders borders;
		private Implementation.IFont font;
		private Implementation.IInterior interior;
		private bool readOnly;

		public FormatCondition(Implementation.FormatCondition impl, FormatConditions parent)
		{
			this.impl = impl;
			this.parent = parent;
			// Captured once at construction, so a later change to the parent's Mode does not
			// affect this wrapper or adapters already created.
			readOnly = this.parent.Mode == FormatConditions.AccessMode.ReadOnly;
		}

		public Implementation.IBorders Borders
		{
			get
			{
				// Created on first access and cached, so repeated reads return the same adapter,
				// whose setters write into impl.Borders.
				if (borders == null)
				{
					borders = new BordersImplementation(impl.Borders, parent.Worksheet.Workbook, readOnly);
				}
				return borders;
			}
		}

		public Implementation.IFont Font
		{
			get
			{
				if (font == null)
				{
					// Font and Interior are cached the same way and share the same read-only flag.
					font = new FontImplementation(impl.Font, parent.Worksheet.Workbook, readOnly);
				}
				return font;
			}
		}

		public Implementation.IInterior Interior
		{
			get
			{
				if (interior == null)
				{
					interior = new InteriorImplementation(impl.Interior, parent.Worksheet.Workbook, readOnly);
				}
				return interior;
			}
		}

		public string Formula1
		{
			get
			{
				return impl.Formula1.ToString();
			}
			set
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
				// Parses the text in A1 reference style against the parent's workbook and
				// worksheet before storing it.
				impl.Formula1 = Implementation.Formula.Parse(value, parent.Worksheet.Workbook, parent.Worksheet, ReferenceStyle.A1, 0, 0);
			}
		}

		public string Formula2
		{
			get
			{
				return impl.Formula2.ToString();
			}
			set
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
				impl.Formula2 = Implementation.Formula.Parse(value, parent.Worksheet.Workbook, parent.Worksheet, ReferenceStyle.A1, 0, 0);

			}
		}


		public FormatConditionType Type
		{
			get { return impl.Type; }
		}

		public FormatConditionOperator Operator
		{
			get { return impl.CondOperator; }
		}

		/// <summary>
		/// Checks read-only first, so nothing changes on a read-only condition. Type and operator
		/// are then stored directly, and both formulas go through the parsing setters. If parsing
		/// formula2 throws, Type, operator and Formula1 have already been changed.
		/// </summary>
		public void Modify(FormatConditionType t, FormatConditionOperator o, string formula1, string formula2)
		{
			if (readOnly)
			{
				throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
			}
			impl.Type = t;
			impl.CondOperator = o;
			Formula1 = formula1;
			Formula2 = formula2;
		}

		/// <summary>
		/// Adapts a conditional-format font to IFont. Only Bold, Color, ColorIndex, Italic,
		/// Strikethrough, Subscript, Superscript and Underline are backed by the wrapped font;
		/// every other member throws.
		/// </summary>
		private class FontImplementation : Implementation.IFont
		{
			private Implementation.FormatCondition.CfFont font;
			private bool readOnly;
			private WorkbookData workbook;

			public FontImplementation(Implementation.FormatCondition.CfFont font, WorkbookData workbook, bool readOnly)
			{
				this.font = font;
				this.readOnly = readOnly;
				this.workbook = workbook;
			}

			#region IFont Members

			public Background Background
			{
				get
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
				set
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			public BooleanWrapper Bold
			{
				get
				{
					// Only weight 400 reads as not bold: 700 gives true, and so does any other
					// weight such as 600. The setter writes 700 for true and 400 for false.
					if (font.Weight == 400)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					if (value)
						font.Weight = 700;
					else
						font.Weight = 400;
				}
			}

			public Color Color
			{
				get
				{
					// Looks up the stored palette index in the workbook's colour table; the setter
					// stores the index that table gives for the colour.
					return workbook.Colors[font.ColorIndex];
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					font.ColorIndex = workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					return font.ColorIndex;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					font.ColorIndex = value;
				}
			}

			public string FontStyle
			{
				get
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
				set
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			public BooleanWrapper Italic
			{
				get
				{
					return font.Italic;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					font.Italic = value;
				}
			}

			public BooleanWrapper OutlineFont
			{
				get
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
				set
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			public BooleanWrapper Shadow
			{
				get
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
				set
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			public double Size
			{
				get
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
				set
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			public BooleanWrapper Strikethrough
			{
				get
				{
					return font.Cancellation;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					font.Cancellation = value;
				}
			}

			public BooleanWrapper Subscript
			{
				get
				{
					// Subscript and Superscript share the single Escapement field, so setting one
					// to true replaces the other, which then reads false.
					return font.Escapement == Implementation.FormatCondition.CfFont.CfEscapement.Subscript;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					if (value)
						font.Escapement = Implementation.FormatCondition.CfFont.CfEscapement.Subscript;
				}
			}

			public BooleanWrapper Superscript
			{
				get
				{
					return font.Escapement == Implementation.FormatCondition.CfFont.CfEscapement.Superscript;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					if (value)
						font.Escapement = Implementation.FormatCondition.CfFont.CfEscapement.Superscript;
				}
			}

			public UnderlineStyle Underline
			{
				get
				{
					return font.Underline;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					font.Underline = value;
				}
			}

			public int Index
			{
				get
				{
					throw new	NotSupportedException(Resources.GetString("FormatConditionFont"));
				}
			}

			#endregion IFont Members

			public void Rebind(int index)
			{
				throw new NotSupportedException(Resources.GetString("FormatConditionFont"));
			}
		}
		/// <summary>
		/// Adapts a conditional-format interior to IInterior. Colours are stored as palette
		/// indexes, as in the font adapter, and InvertIfNegative always throws.
		/// </summary>
		private class InteriorImplementation : Implementation.IInterior
		{
			private readonly bool readOnly;
			private readonly Implementation.FormatCondition.CfInterior impl;
			private readonly WorkbookData workbook;

			public InteriorImplementation(Implementation.FormatCondition.CfInterior impl, WorkbookData workbook, bool readOnly)
			{
				this.workbook = workbook;
				this.impl = impl;
				this.readOnly = readOnly;
			}

			#region IInterior Members

			public Color Color
			{
				get
				{
					return workbook.Colors[impl.ColorIndex];
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					impl.ColorIndex = workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					return impl.ColorIndex;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					impl.ColorIndex = value;
				}
			}

			public BooleanWrapper InvertIfNegative
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public Pattern Pattern
			{
				get
				{
					return impl.Pattern;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					impl.Pattern = value;
				}
			}

			public Color PatternColor
			{
				get
				{
					// The pattern colour has its own palette index, separate from the fill's
					// ColorIndex.
					return workbook.Colors[impl.PatternColorIndex];
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					impl.PatternColorIndex = workbook.Colors.GetColorIndex(value);
				}
			}

			public int PatternColorIndex
			{
				get
				{
					return impl.PatternColorIndex;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					impl.PatternColorIndex = value;
				}
			}

			#endregion IInterior Members
		}

		/// <summary>
		/// Adapts the per-side border arrays of a conditional format to IBorders. BorderColors and
		/// BorderStyles are indexed by the integer value of BordersIndex, and the whole-border
		/// properties summarise or overwrite every slot. Weight is not kept and reads Undefined on
		/// every call.
		/// </summary>
		private class BordersImplementation : Implementation.IBorders
		{
			private readonly bool readOnly;
			private readonly WorkbookData workbook;
			private readonly Implementation.FormatCondition.CfBorders impl;

			public BordersImplementation(Implementation.FormatCondition.CfBorders impl, WorkbookData workbook, bool readOnly)
			{
				this.impl = impl;
				this.workbook = workbook;
				this.readOnly = readOnly;
			}

			#region IBorders Members

			public Color Color
			{
				get
				{
					return workbook.Colors[ColorIndex];
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					// Goes through the ColorIndex setter, so one colour is written to every side.
					ColorIndex = workbook.Colors.GetColorIndex(value);
				}
			}

			public int ColorIndex
			{
				get
				{
					// -1 is both the start marker and the mixed result: the first entry is taken,
					// and any differing entry returns -1. Sides 10, 10, 10 give 10, sides 10, 12
					// give -1, and an empty array gives -1.
					int value = -1;
					foreach (int colorIndex in impl.BorderColors)
					{
						if (value == -1)
						{
							value = colorIndex;
						}
						if (value != colorIndex)
						{
							return -1;
						}
					}
					return value;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					for (int i = 0; i < impl.BorderColors.Length; i++)
					{
						impl.BorderColors[i] = value;
					}
				}
			}

			public BorderLineStyle LineStyle
			{
				get
				{
					// Compares every style with the first. Element 0 is read, so the array must
					// not be empty. Mixed styles give BorderLineStyle.Undefined.
					BorderLineStyle value = impl.BorderStyles[0];
					for (int i = 1; i < impl.BorderStyles.Length; i++)
					{
						if (impl.BorderStyles[i] != value)
						{
							return BorderLineStyle.Undefined;
						}
					}
					return value;
				}
				set
				{
					if (readOnly)
					{
						throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
					}
					// Writes the first eight slots, so BorderStyles must hold at least eight
					// entries.
					for (int i = 0; i < 8; i++)
					{
						impl.BorderStyles[i] = value;
					}
				}
			}

			public BorderWeight Weight
			{
				get { return BorderWeight.Undefined; }
				set { }
			}

			public Color GetColor(BordersIndex index)
			{
				// Per-side colour: the index is read from BorderColors and then looked up in the
				// palette.
				return workbook.Colors[GetColorIndex(index)];
			}

			public void SetColor(BordersIndex index, Color color)
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
				SetColorIndex(index, workbook.Colors.GetColorIndex(color));
			}

			public int GetColorIndex(BordersIndex index)
			{
				// Uses the enum's integer value as the array index; a value outside the array
				// throws IndexOutOfRangeException.
				return impl.BorderColors[(int)index];
			}

			public void SetColorIndex(BordersIndex index, int colorIndex)
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
				impl.BorderColors[(int)index] = colorIndex;
			}

			public BorderLineStyle GetLineStyle(BordersIndex index)
			{
				return impl.BorderStyles[(int)index];
			}

			public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
				impl.BorderStyles[(int)index] = lineStyle;
			}

			public BorderWeight GetWeight(BordersIndex index)
			{
				return BorderWeight.Undefined;
			}

			public void SetWeight(BordersIndex index, BorderWeight borderWeight)
			{
				if (readOnly)
				{
					throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
				}
			}

			#endregion
		}
	}
}
