/*
 * Holds a calendar sub-style made of a background color, a text color, a disabled text color and
 * bold and underline flags. The constructors chain down to the five-argument one, so every
 * instance sets all five values there. Each property setter raises PropertyChanged only when its
 * value really changes. Clone and Equals work over the same five values.
 */
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Common;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
namespace GrapeCity.Win.Calendar
{
	#region  SubStyle
	[Serializable]
	[TypeConverter(typeof(SubStyleConverter))]
	public class SubStyle : System.ICloneable
	{
		#region Fields
		private Color _foreColor;
		private Color _disabledforeColor;
		private Color _backColor;
		private bool _bold;
		private bool _underLine;
		#endregion

		#region Constructor
		/// <summary>
		/// Defaults to SystemColors.Window for the background and SystemColors.WindowText for the
		/// text, with no bold or underline.
		/// </summary>
		public SubStyle() : this(SystemColors.Window, SystemColors.WindowText)
		{
		}

		public SubStyle(Color backColor, Color foreColor) : this(backColor, foreColor, false, false)
		{
		}

		/// <summary>
		/// Passes Color.Empty as the disabled text color, so that color stays unset until it is
		/// assigned.
		/// </summary>
		public SubStyle(Color backColor, Color foreColor, bool bold, bool underLine)
			: this(backColor, foreColor, Color.Empty, bold, underLine)
		{
		}

		/// <summary>
		/// Internal change hook that stays null until a handler attaches; OnPropertyChanged checks
		/// for null before calling it.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged = null;
		public SubStyle(Color backColor, Color foreColor, Color disabledForeColor, bool bold, bool underLine)
		{
			_backColor = backColor;
			_foreColor = foreColor;
			_disabledforeColor = disabledForeColor;
			_bold = bold;
			_underLine = underLine;
		}
		#endregion

		#region Properties
		[SRDescription("SubStyle.BackColor")]
		public Color BackColor
		{
			get { return _backColor; }
			// Assigning the current value again leaves the field alone and raises no event; every
			// setter below follows the same pattern.
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
				}
			}
		}
		[SRDescription("SubStyle.ForeColor")]
		public Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}
        /// <summary>
        /// 無効なセルの文字色。
        /// </summary>
		[CommonSRDescription("DisabledForeColor")]
		public Color DisabledForeColor
		{
			get { return _disabledforeColor; }
			set
			{
				if (_disabledforeColor != value)
				{
					_disabledforeColor = value;
					OnPropertyChanged(new PropertyChangedEventArgs("DisabledForeColor"));
				}
			}
		}
		[SRDescription("SubStyle.Bold")]
		public bool Bold
		{
			get { return _bold; }
			set
			{
				if (_bold != value)
				{
					_bold = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Bold"));
				}
			}
		}
		[SRDescription("SubStyle.UnderLine")]
		public bool UnderLine
		{
			get { return _underLine; }
			set
			{
				if (_underLine != value)
				{
					_underLine = value;
					OnPropertyChanged(new PropertyChangedEventArgs("UnderLine"));
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Copies the five values into a new instance, and the copy starts with no PropertyChanged
		/// handler.
		/// </summary>
		public virtual object Clone()
		{
			return new SubStyle(_backColor, _foreColor, _disabledforeColor, _bold, _underLine);
		}
		/// <summary>
		/// Two styles are equal when all five values match; a null argument or one that is not a
		/// SubStyle gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is SubStyle))
				return false;

			SubStyle c = (SubStyle)obj;
			if (c.BackColor == this.BackColor && c.ForeColor == this.ForeColor && c.DisabledForeColor == this.DisabledForeColor
				&& c.Bold == this.Bold && c.UnderLine == this.UnderLine)
				return true;
			return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Raises PropertyChanged with this style as the sender, and the property name in e tells
		/// listeners which value changed.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion
	}
	#endregion
}
