/*
 * Defines a literal field for postal masks that holds any text, including empty text. The text is
 * stored in the field's LiteralSegment, a null value is turned into an empty string, and a clone
 * copies only the literal text.
 */
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
	internal class PostalLiteralField : MaskLiteralField
	{
		public PostalLiteralField(string literalText)
			: base(literalText)
		{
		}

		public PostalLiteralField()
			: this("")
		{
		}

		public string LiteralText
		{
			get
			{
				return (this.Segment as LiteralSegment).LiteralText;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				this.SetLiteralTextCore(value);
			}
		}

		#region Methods

		public override object Clone()
		{
			return new PostalLiteralField(this.LiteralText);
		}

		/// <summary>
		/// The empty body means this override never rejects any literal text.
		/// </summary>
		protected override void ValidteLiteralText(string literalText)
		{
		}
		#endregion
	}//end of class PostalLiteralField
}//end of namespace
