/*
 * Holds one conditional-formatting rule: a type, an operator, up to two formulas, and the border,
 * fill and font overrides to apply. The three override objects are nested types that their getters
 * create lazily. Each field stays null until it is first read, and every reader after that shares
 * and edits the same instance. The properties are plain get/set pairs with no validation and no
 * checks between fields.
 */
using System;

namespace GrapeCity.SharpCells.Implementation
{
	internal class FormatCondition
	{

		#region Fields

		private Formula formula1;

		private Formula formula2;
		
		private FormatConditionType type;
		
		private FormatConditionOperator condOperator;

		private CfBorders borders;
		
		private CfInterior interior;
		
		private CfFont font;

		#endregion
		
		public FormatCondition()
		{
		}

		/// <summary>
		/// Border overrides held as two parallel four-entry arrays, one of color values and one of
		/// line styles.
		/// </summary>
		internal class CfBorders
		{
			/// <summary>
			/// Each instance clones the static defaults, so editing one CfBorders array never
			/// changes the defaults or another instance. The getter hands out the array itself, so
			/// callers change entries in place.
			/// </summary>
			private int[] colors=(int[])defaultColors.Clone();

			public int[] BorderColors 
			{
				get 
				{
					return colors;
				}
			}

			private BorderLineStyle[] styles=(BorderLineStyle[])defaultStyles.Clone();

			public BorderLineStyle[] BorderStyles 
			{
				get 
				{
					return styles;
				}
			}
			
			public CfBorders()
			{
				
			}

			private static int[] defaultColors = new int[4];

			private static BorderLineStyle[] defaultStyles = new BorderLineStyle[4];
		}

		internal class CfInterior
		{
			private int patternColorIndex;
			
			public int PatternColorIndex 
			{
				get 
				{
					return patternColorIndex;
				}
				set 
				{
					patternColorIndex = value;
				}
			}

			private int colorIndex;
			
			public int ColorIndex 
			{
				get 
				{
					return colorIndex;
				}
				set 
				{
					colorIndex = value;
				}
			}

			/// <summary>
			/// Fill starts as Pattern.Automatic, with both color indexes at 0.
			/// </summary>
			private Pattern pattern = Pattern.Automatic;

			public Pattern Pattern 
			{
				get 
				{
					return pattern;
				}
				set 
				{
					pattern = value;
				}
			}
			
			public CfInterior()
			{
				
			}
		}
		
		internal class CfFont
		{
			/// <summary>
			/// The values 0, 1 and 2 are fixed explicitly, so reordering the members does not
			/// change them.
			/// </summary>
			public enum CfEscapement 
			{
				None =		0,
				Superscript=1,
				Subscript = 2
			}

			private int size;

			private bool italic;

			private bool cancellation;

			/// <summary>
			/// Weight starts at 400 rather than 0; size, color index, escapement, underline and the
			/// flags start at their type defaults.
			/// </summary>
			private int weight=400;

			private CfEscapement escapement;

			private UnderlineStyle underline;

			private int colorIndex;

			public CfEscapement Escapement 
			{
				get 
				{
					return escapement;
				}
				set 
				{
					escapement = value;
				}
			}
			
			public int Size 
			{
				get 
				{
					return size;
				}
				set 
				{
					size = value;
				}
			}
			
			public bool Italic 
			{
				get 
				{
					return italic;
				}
				set 
				{
					italic = value;
				}
			}
			
			public bool Cancellation 
			{
				get 
				{
					return cancellation;
				}
				set 
				{
					cancellation = value;
				}
			}
			
			public int Weight 
			{
				get 
				{
					return weight;
				}
				set 
				{
					weight = value;
				}
			}
			
			public UnderlineStyle Underline 
			{
				get 
				{
					return underline;
				}
				set 
				{
					underline = value;
				}
			}
			
			public int ColorIndex 
			{
				get 
				{
					return colorIndex;
				}
				set 
				{
					colorIndex = value;
				}
			}
			public CfFont()
			{
				
			}
		}

		public Formula Formula1 
		{
			get 
			{
				return formula1;
			}
			set 
			{
				formula1 = value;
			}
		}

		public Formula Formula2 
		{
			get 
			{
				return formula2;
			}
			set 
			{
				formula2 = value;
			}
		}

		public FormatConditionType Type 
		{
			get 
			{
				return type;
			}
			set 
			{
				type = value;
			}
		}

		public FormatConditionOperator CondOperator 
		{
			get 
			{
				return condOperator;
			}
			set 
			{
				condOperator = value;
			}
		}

		/// <summary>
		/// Borders, Interior and Font have only getters, so reading one always creates it if it is
		/// still null.
		/// </summary>
		public CfBorders Borders 
		{
			get 
			{
				if(borders == null)
					borders = new CfBorders();
				return borders;
			}
		}
	
		public CfInterior Interior 
		{
			get 
			{
				if(interior == null)
					interior = new CfInterior();
				return interior;
			}
		}
	
		public CfFont Font 
		{
			get 
			{
				if(font == null)
					font = new CfFont();
				return font;
			}
		}
	}
}
