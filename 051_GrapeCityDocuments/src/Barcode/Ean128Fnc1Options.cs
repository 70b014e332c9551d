using System;
using System.Globalization;

namespace GrapeCity.Documents.Barcode
{
	/// <summary>
	/// Specifies the option for the <see cref="GrapeCity.Documents.Barcode.EnumBarCodeType.EAN128"/> and <see cref="GrapeCity.Documents.Barcode.EnumBarCodeType.GS1128CCA"/> barcodes.
	/// </summary>
	public class Ean128Fnc1Options : BarCodeOptionsBase
	{
        /// <summary>
        /// The header character of the CODE128 barcode
        /// </summary>
		internal const string Code128Name = "CODE128";
		/// <summary>
		/// First FNC1 token character.
		/// </summary>
		internal const char FirstFnc1Char = '\u2000';
		/// <summary>
		/// Second FNC1 token character.
		/// </summary>
		internal const char SecondFnc1Char = '\u2001';
		/// <summary>
		/// Third FNC1 token character.
		/// </summary>
		internal const char ThirdFnc1Char = '\u2002';
		/// <summary>
		/// Fourth FNC1 token character.
		/// </summary>
		internal const char FourthFnc1Char = '\u2003';

		private int _dpi;
		private int _barAdjust;
		private int _moduleSize;

		/// <summary>
		/// Constructs a new instance of the <see cref="Ean128Fnc1Options"/> class.
		/// </summary>
		public Ean128Fnc1Options()
		{
			_dpi = 0;
			_barAdjust = 0;
			_moduleSize = 0;
		}


		///<summary>
		///Constructs a new instance of the <see cref="Ean128Fnc1Options"/> class.
		///</summary>
		///<param name="options">
		///Options format is as follows.
		///</param>
		///<remarks>
		/// Resolution between 96 to 600
		/// Barwidth -25% to 50% (ISO ± 25%, JIS -25% to 50%)
		/// Optional module width specification 0=auto selection,150～300 Specifies 1/150 or 1/3600th inch ～1/300 or 1/3600th inch.
		/// Default value include:
		/// <c>
		/// Dpi="0"
		/// BarAdjust="0"
		/// ModuleSize="0"
		/// </c>
		/// It can describe the option like "144;0;0".
		///</remarks>
		///<example>
		///<code>
		///Ean128Fnc1Options option1 = new Ean128Fnc1Options("144;0;0");
		///// Dpi="144" BarAdjust="0" ModuleSize="0"
		///
		///Ean128Fnc1Options option2 = new Ean128Fnc1Options(";-10;");
		///// BarAdjust="-10"
		///</code>
		///</example>
		public Ean128Fnc1Options(string options) : this()
		{
			SetOption(options);
		}

		/// <summary>
		/// Gets or sets the resolution value. Resolution between 96 to 600
		/// </summary>
		public int Dpi
		{
			// The setter does not check the documented 96..600 range; any integer is stored.
			get { return _dpi; }
			set
			{
				if (_dpi == value) return;
				_dpi = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the barwidth adjustment value. Barwidth -25% to 50% (ISO ± 25%, JIS -25% to 50%)
		/// </summary>
		public int BarAdjust
		{
			// The documented -25..50 range is not checked here.
			get { return _barAdjust; }
			set
			{
				if (_barAdjust == value) return;
				_barAdjust = value;
				NotifyChangeValue();
			}
		}


		/// <summary>
		/// Gets or sets the module size value. Optional module width specification. 0=auto selection,150 to 300 Specifies 1/150 or 1/3600th inch to 1/300 or 1/3600th inch.
		/// </summary>
		public int ModuleSize
		{
			// The documented 0 or 150..300 values are not checked here.
			get { return _moduleSize; }
			set
			{
				if (_moduleSize == value) return;
				_moduleSize = value;
				NotifyChangeValue();
			}
		}

		private void SetOption(string options)
		{
			// A null or empty string leaves all three values at 0.
			if (string.IsNullOrEmpty(options)) return;

			string[] vals = options.Split(new char[] { ';' });
			try
			{
				// The fields are parsed in order. Empty or missing fields are skipped and keep their
				// defaults. The first non-numeric field throws, and the exception is swallowed below.
				// Fields before it keep their parsed values, and fields after it keep their defaults.
				// For "144;x;0", Dpi becomes 144 while BarAdjust and ModuleSize stay 0.
				if (vals[0].Length > 0) _dpi = int.Parse(vals[0], CultureInfo.InvariantCulture);
				if (vals.Length > 1 && vals[1].Length > 0) _barAdjust = int.Parse(vals[1], CultureInfo.InvariantCulture);
				if (vals.Length > 2 && vals[2].Length > 0) _moduleSize = int.Parse(vals[2], CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
		}

		///<summary>
		/// Returns a string that represents the current object.
		///</summary>
		///<returns>The string that expresses the state of this instance.</returns>
		/// <format type="text/html">
		/// <![CDATA[
		/// <div class="remarks">
		///  <p><strong>The ToString method of the Ean128Fnc1Options class returns the string of the following format.</strong>
		///  Default value include:
		///  <code>
		/// Dpi="0"
		/// BarAdjust="0"
		/// ModuleSize="0"
		/// </code></p>For example:
		/// <code>
		/// "0;0;0"
		/// </code>
		/// Each field is divided by ";".
		///<br />
		///<strong>Field</strong>
		/// <table>
		/// <tr>
		/// <td>Dpi</td>
		/// <td>Resolution between 96 to 600</td>
		/// </tr>
		/// <tr>
		/// <td>BarAdjust</td>
		/// <td>Barwidth -25% to 50% (ISO ± 25%, JIS -25% to 50%)</td>
		/// </tr>
		/// <tr>
		/// <td>ModuleSize</td>
		/// <td>Optional module width specification. 0=auto selection,150 to 300 Specifies 1/150 or 1/3600th inch to 1/300 or 1/3600th inch.</td>
		/// </tr>
		/// </table>
		/// </div>
		/// ]]>
		/// </format>
		public override string ToString()
		{
            // The output uses the invariant culture and the same ';' order that SetOption reads,
            // so the string round-trips. For example, Dpi 144, BarAdjust -10 and ModuleSize 0 give
            // "144;-10;0".
            return string.Empty + _dpi.ToString(CultureInfo.InvariantCulture) + ";" + _barAdjust.ToString(CultureInfo.InvariantCulture) + ";" + _moduleSize.ToString(CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Creates a new object that is a copy of the current instance.
        /// The cloned object directly links to the property objects owned by original object.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			Ean128Fnc1Options dest = new Ean128Fnc1Options();
			dest.AssignFrom(this);
			return dest;
		}

        /// <summary>
        /// Copies the property values of the specified options to this instance.
        /// </summary>
        /// <param name="source">The options to copy from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			Ean128Fnc1Options src = source as Ean128Fnc1Options;
			if (src == null) return;
			// The fields are copied directly, so no notification is raised per property. Only the
			// single notification below fires.
			this._barAdjust = src._barAdjust;
			this._dpi = src._dpi;
			this._moduleSize = src._moduleSize;
			this.NotifyChangeValue();
		}

        internal override void ApplyToEngine(BarEngine barEngine)
        {
            if (barEngine == null) return;
            // The EAN128 values are sent to the engine's Code128 settings.
            barEngine.Code128BarAdjust = this.BarAdjust;
            barEngine.Code128Dpi = this.Dpi;
            barEngine.Code128ModuleSize = this.ModuleSize;
        }
	}
}
