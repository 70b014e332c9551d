using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// RSS-Expanded Stacked symbology options
	/// </summary>
	public class RssExpandedStackedOptions : BarCodeOptionsBase
	{
		private int m_RowCount;

		/// <summary>
		/// To define SmartTags.
		/// </summary>
		public RssExpandedStackedOptions()
		{
			m_RowCount = 2;
		}

		/// <summary>
		/// Constructor for barcode options.
		/// </summary>
		/// <param name="str">Specifies the properties that succeeded generating barcodes.</param>
		public RssExpandedStackedOptions(string str) :
			this()
		{
			if (String.IsNullOrEmpty(str))
				return;
			// The whole string must be one "RowCount=n" entry. It goes through the setter, so a
			// value outside 1 to 11 throws.
			if (str.Length > 9 && str.StartsWith("rowcount=", StringComparison.OrdinalIgnoreCase))
				RowCount = Int32.Parse(str.Substring(9));
		}

		/// <summary>
		/// Indicates whether the current object is equal to the specified object.
		/// </summary>
		/// <param name="val">The object to compare with the current object.</param>
		/// <returns>true - if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object val)
		{
			return val != null && val.ToString() == ToString();
		}

		/// <summary>
		/// Generate the options for barcode string format.
		/// </summary>
		/// <returns>It returns the options for barcode generating.</returns>
		public override string ToString()
		{
			// 2 is the default row count and is left out, so the default produces an empty string.
			if (RowCount != 2)
				return "RowCount=" + RowCount;
			return string.Empty;
		}

		/// <summary>
		/// Gets or sets the rows count.
		/// </summary>
		[DefaultValue(2), NotifyParentProperty(true)]
		public int RowCount
		{
			get
			{
				return m_RowCount;
			}
			set
			{
				if (m_RowCount == value)
					return;
				// Row counts from 1 to 11 are accepted; 0, negative numbers and values above 11
				// throw.
				if (value < 1 || value > 11)
					throw new BarCodeException(BarCodeException.ErrorCodes.RSSExpandedStackedCount);
				m_RowCount = value;
				NotifyChangeValue();
			}
		}
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new RssExpandedStackedOptions()
			{
				RowCount = this.RowCount
			};
		}
	}
}
