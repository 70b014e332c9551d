/*
 * Holds nineteen independent string values, Text01 to Text19, each read and written through its
 * own property over a private field. There is no logic, validation or link between the slots: each
 * starts as null and keeps whatever was last assigned. The meaning of each slot lies entirely with
 * the code that fills and reads it.
 */
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// An instance carries only these strings, with no reference to a workbook, sheet or cell.
	/// </summary>
	internal class StringHolder
	{
		private string text01;

		private string text02;

		private string text03;

		private string text04;

		private string text05;

		private string text06;

		private string text07;

		private string text08;

		private string text09;

		private string text10;

		private string text11;

		private string text12;

		private string text13;

		private string text14;

		private string text15;

		private string text16;

		private string text17;

		private string text18;

		private string text19;

		public string Text01
		{
			get
			{
				return this.text01;
			}
			set
			{
				this.text01 = value;
			}
		}

		public string Text02
		{
			get
			{
				return this.text02;
			}
			set
			{
				this.text02 = value;
			}
		}

		public string Text03
		{
			get
			{
				return this.text03;
			}
			set
			{
				this.text03 = value;
			}
		}

		public string Text04
		{
			get
			{
				return this.text04;
			}
			set
			{
				this.text04 = value;
			}
		}

		public string Text05
		{
			get
			{
				return this.text05;
			}
			set
			{
				this.text05 = value;
			}
		}

		public string Text06
		{
			get
			{
				return this.text06;
			}
			set
			{
				this.text06 = value;
			}
		}

		public string Text07
		{
			get
			{
				return this.text07;
			}
			set
			{
				this.text07 = value;
			}
		}

		public string Text08
		{
			get
			{
				return this.text08;
			}
			set
			{
				this.text08 = value;
			}
		}

		public string Text09
		{
			get
			{
				return this.text09;
			}
			set
			{
				this.text09 = value;
			}
		}

		public string Text10
		{
			get
			{
				return this.text10;
			}
			set
			{
				this.text10 = value;
			}
		}

		public string Text11
		{
			get
			{
				return this.text11;
			}
			set
			{
				this.text11 = value;
			}
		}

		public string Text12
		{
			get
			{
				return this.text12;
			}
			set
			{
				this.text12 = value;
			}
		}

		public string Text13
		{
			get
			{
				return this.text13;
			}
			set
			{
				this.text13 = value;
			}
		}

		public string Text14
		{
			get
			{
				return this.text14;
			}
			set
			{
				this.text14 = value;
			}
		}

		public string Text15
		{
			get
			{
				return this.text15;
			}
			set
			{
				this.text15 = value;
			}
		}

		public string Text16
		{
			get
			{
				return this.text16;
			}
			set
			{
				this.text16 = value;
			}
		}

		public string Text17
		{
			get
			{
				return this.text17;
			}
			set
			{
				this.text17 = value;
			}
		}

		public string Text18
		{
			get
			{
				return this.text18;
			}
			set
			{
				this.text18 = value;
			}
		}

		public string Text19
		{
			get
			{
				return this.text19;
			}
			set
			{
				this.text19 = value;
			}
		}
		
		/// <summary>
		/// Sets nothing, so every slot is null, not "", until it is assigned. A caller that needs
		/// empty text has to assign "" itself, and readers have to allow for null in any slot that
		/// was never filled.
		/// </summary>
		public StringHolder()
		{
		}
	}
}
