/*
 * Carries a text color, a mode string, and bold and italic flags. The constructor sets Color to
 * "black" and Mode to "t". Clone's memberwise copy shares nothing mutable, since every field is a
 * string or a bool.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
	internal class TextFormat2
	{
		public string Color
		{
			get { return color; }
			set { color = value; }
		}

		public string Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		public bool IsBold
		{
			get
			{
				return this.isBold;
			}
			set
			{
				this.isBold = value;
			}
		}

		public bool IsItalic
		{
			get
			{
				return this.isItalic;
			}
			set
			{
				this.isItalic = value;
			}
		}

		public TextFormat2()
		{
			this.Color = "black";
			this.Mode = "t";
		}

		public TextFormat2 Clone() {
			return (TextFormat2)MemberwiseClone();
		}

		private string color;

		private string mode;

		private bool isBold;

		private bool isItalic;
	}
}
