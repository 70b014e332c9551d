/*
 * Holds the RowCount setting of the RSS Expanded Stacked barcode and converts it to and from a
 * "RowCount=n" option string, which Equals compares. The default of 2 is written as an empty
 * string. Parsing goes through the RowCount setter, so its range check also covers parsed text.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// RSSExpendStackedのオプション設定
	/// </summary>
	[TypeConverter(typeof(RssExpandedStackedConverter))]
	public class RssExpandedStackedOptions : BarCodeOptionsBase
	{
		private int m_RowCount;

		/// <summary>
		/// オプション情報を初期化処理する
		/// </summary>
		public RssExpandedStackedOptions()
		{
			m_RowCount = 2;
		}

		/// <summary>
		/// オプション情報を設定する
		/// </summary>
		/// <param name="str"></param>
		public RssExpandedStackedOptions(string str)
			: this()
		{
			if (string.IsNullOrEmpty(str)) return;
			foreach (string s in str.Split(','))
			{
				// The prefix match is case-insensitive. A count outside 1 to 11 raises
				// BarCodeException through the setter, and a value that is not a number makes
				// Int32.Parse throw.
				if (s.Length > 9 && s.Substring(0, 9).ToLower() == "rowcount=")
					RowCount = Int32.Parse(s.Substring(9));
			}
		}

		/// <summary>
		/// 判定処理
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public override bool Equals(object val) { return val != null && val.ToString() == ToString(); }

		/// <summary>
		/// 文字列情報の取得
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The default of 2 yields an empty string, so two default instances compare equal.
			if (RowCount != 2) return "RowCount=" + RowCount;
			return "";
		}

		/// <summary>
		/// 行数の取得/設定
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(2), ResDescription("Desc_RssExpandedStackedOptions_RowCount")]
		public int RowCount
		{
			get { return m_RowCount; }
			set
			{
				if (m_RowCount == value) return;
				// Only 1 to 11 rows are accepted. The equality check comes first, so assigning the
				// current value again never throws.
				if (value < 1 || value > 11) throw new BarCodeException(BarCodeException.EnumErrorCode.RSSExpandedStackedCount);
				m_RowCount = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			RssExpandedStackedOptions op = this;
			RssExpandedStackedOptions ret = new RssExpandedStackedOptions();
			ret.RowCount = op.RowCount;
			return ret;
		}
	}
}
