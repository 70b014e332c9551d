/*
 * Defines a fixed text shown between time span fields that the user cannot type into. The text
 * must be non-empty: the constructor and the setter both throw ArgumentNullException for null or
 * empty text. The default is a single space, and changing the text triggers a re-layout.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using GrapeCity.Win.Text;

	internal class TimeSpanLiteralDisplayField : TimeSpanDisplayField
	{
		#region Constructors

		public TimeSpanLiteralDisplayField()
			: this(" ")
		{ }

		public TimeSpanLiteralDisplayField(string literalText)
		{
			if (string.IsNullOrEmpty(literalText))
			{
				throw new ArgumentNullException("literalText");
			}
			this._literalText = literalText;
		}

		#endregion Constructors

		#region Properties

		public override string Text
		{
			get { return this._literalText; }
		}
		public string LiteralText
		{
			get { return this._literalText; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("value");
				}
				// Re-layout happens only when the text actually changes.
				if (this._literalText != value)
				{
					this._literalText = value;
					this.PerformLayout();
				}
			}
		}

		internal override bool IsInputable
		{
			get
			{
				return false;
			}
		}

		#endregion Properties

		#region Fields

		private string _literalText;

		#endregion Fields
	}
}
