using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Represents the options for the <see cref="EnumBarCodeType.Code25intlv"/> barcode.
	/// </summary>
	public class Code25intlvOptions:BarCodeOptionsBase
	{
		private const bool DEF_BearBar = false;
		private const int DEF_LineStrokeThickness = 1;
		private static readonly Color DEF_LineStroke = Color.Black;

		private bool _bearBar;
		private int _strokeThickness;
		private Color _strokeColor;
		
        /// <summary>
        /// Create a new instance of the <see cref="Code25intlvOptions"/> class.
        /// </summary>
		public Code25intlvOptions()
		{
			_strokeThickness = DEF_LineStrokeThickness;
			_bearBar = DEF_BearBar;
			_strokeColor = DEF_LineStroke;
		}

		/// <summary>
		/// Returns a value that indicates whether the serialization service should serialize the <see cref="LineStroke"/> value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeLineStroke()
		{
			// Compares against the default colour so that the property browser bolds only a
			// changed colour.
			return (_strokeColor != DEF_LineStroke);
		}

		/// <summary>
		/// Resets all the <see cref="LineStroke"/> properties value for this property set to their default values.
		/// </summary>
		protected void ResetLineStroke()
		{
			_strokeColor = DEF_LineStroke;
		}

		/// <summary>
		/// Returns a value that indicates whether the serialization service should serialize the value for this property. (This method is called by a property browser to determine whether a property should be displayed with its default value in bold.)
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerialize()
		{
			// The literal 1 matches DEF_LineStrokeThickness. Keep the two in step if the default
			// changes.
			return ((_bearBar) || (_strokeThickness != 1) || (_strokeColor != DEF_LineStroke));
		}

		/// <summary>
		/// Resets all the property values for this property set to their default values.
		/// </summary>
		public void Reset()
		{
			_bearBar = DEF_BearBar;
			_strokeThickness = DEF_LineStrokeThickness;
			_strokeColor = DEF_LineStroke;
		}

		/// <summary>
		/// Gets or sets a value of whether the bearbar is output.
		/// </summary>
		[DefaultValue(DEF_BearBar)]
		public bool BearBar
		{
			get { return _bearBar; }
			set
			{
				// Unlike the other option classes, these setters do not compare against the old
				// value, so assigning the same value still raises a change notification.
				_bearBar = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets penwidth of <see cref="Code25intlvOptions.LineStroke"/>.
		/// </summary>
		[DefaultValue(DEF_LineStrokeThickness)]

		public int LineStrokeThickness
		{
			get { return _strokeThickness; }
			set
			{
				// The thickness is not range-checked. Zero or negative values are passed to the
				// engine unchanged.
				_strokeThickness = value;
                NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the color of bearbar.
		/// </summary>
		public Color LineStroke
		{
			get { return _strokeColor; }
			set
			{
				_strokeColor = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// The cloned object directly links to the property objects owned by original object.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			Code25intlvOptions dest = new Code25intlvOptions();
			dest.AssignFrom(this);
			return dest;
		}

        /// <summary>
        /// Copies the property values of the specified options to this instance.
        /// </summary>
        /// <param name="source">The options to copy from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			Code25intlvOptions src = source as Code25intlvOptions;
			if (src == null) return;
			// Color is a value type, so the copy shares nothing with the source.
			this._bearBar = src._bearBar;
			this._strokeThickness = src._strokeThickness;
			this._strokeColor = src._strokeColor;
			this.NotifyChangeValue();
		}

        internal  override void ApplyToEngine(BarEngine barEngine)
        {
            if (barEngine == null) return;
            // All three values are sent even when BearBar is off.
            barEngine.Code25IntlvBearBar = this.BearBar;
            barEngine.Code25IntlvLineStrokeThickness = this.LineStrokeThickness;
            barEngine.Code25IntlvLineStroke = this.LineStroke;
        }
    }
}
