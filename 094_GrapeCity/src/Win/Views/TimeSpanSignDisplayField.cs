/*
 * Shows the sign of a time span as text, chosen by the owning editor's SignState, and cannot be
 * typed into. The default positive text is empty, and the default negative text is the current
 * culture's NegativeSign. The constructor throws on null patterns, while the setters turn null
 * into empty and re-layout only when the text changes.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Threading;
	using GrapeCity.Win.Text;
	using GrapeCity.Win.Spread.InputMan.CellType;

	internal class TimeSpanSignDisplayField : TimeSpanDisplayField
	{
		#region Constructors

		public TimeSpanSignDisplayField()
			: this(string.Empty,
				   Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign)
		{
		}

		public TimeSpanSignDisplayField(string positivePattern, string negativePattern)
		{
			if (positivePattern == null)
			{
				throw new ArgumentNullException("positivePattern");
			}
			if (negativePattern == null)
			{
				throw new ArgumentNullException("negativePattern");
			}
			this._positivePattern = positivePattern;
			this._negativePattern = negativePattern;
		}

		#endregion Constructors

		#region Properties

		public SignState SignState
		{
			// Without an owning editor, the field behaves as Positive.
			get { return this.InnerEditor != null ? this.InnerEditor.SignState : SignState.Positive; }
		}

		public string NegativePattern
		{
			get { return this._negativePattern; }
			set
			{
				if (value != this._negativePattern)
				{
					this._negativePattern = value == null ? string.Empty : value;
					this.PerformLayout();
				}
			}
		}

		public string PositivePattern
		{
			get { return this._positivePattern; }
			set
			{
				if (value != this._positivePattern)
				{
					this._positivePattern = value == null ? string.Empty : value;
					this.PerformLayout();
				}
			}
		}

		public override string Text
		{
			get
			{
				// A None state, and any state not listed, shows nothing.
				switch (this.SignState)
				{
					case SignState.None:
						return string.Empty;
					case SignState.Positive:
						return this.PositivePattern;
					case SignState.Negative:
						return this.NegativePattern;
					default:
						return string.Empty;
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

		#endregion

		#region Fields

		private string _negativePattern = string.Empty;
		private string _positivePattern = string.Empty;

		#endregion

	}
}
