/*
 * Provides the list-separator character used to join format sections. It also turns a selected
 * sample into a seven-part format string: Pattern, DecimalPlaces, DecimalPoint, PositivePrefix,
 * PositiveSuffix, NegativePrefix, NegativeSuffix. Every part after Pattern starts with that
 * separator. When the custom item or nothing is selected, Format is left unchanged.
 */
using System;
using System.Threading;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// サンプル用("Sample Format"と書かれたグループボックス)のユーザーコントロールを表すクラスです。
	/// </summary>
	internal class TimeSpanFormatSampleUserControl : SampleGroupBoxUserControl
	{
		#region 公開プロパティ
		/// <summary>
		/// 数値の仕切り文字を取得します。
		/// </summary>
		/// <value>数値の仕切り文字</value>
		public static string FormatCap
		{
			// Only the first character of the current thread culture's separator is used, so the
			// result depends on the culture at call time.
			get { return Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0].ToString();}
		}
		#endregion
		#region 書式文字列の設定製作に使用するメソッド
		protected override void SampleList_SelectedIndexChanged(object sender, EventArgs e)
		{
			FormatSample selectedSetting = null;
			FormatSetting formatSetting = this.EditFormatSetting;

			if (this.sampleList.SelectedItem != this._customListItem && this.sampleList.SelectedIndex != -1)
			{
				selectedSetting = formatSetting.Samples[this.sampleList.SelectedIndex];
			}
			if (selectedSetting != null)
			{ 
				string patternFormat = string.Empty;
				string negativeFormat = FormatCap;
				string negativeSuffixFormat = FormatCap;
				string positiveFormat = FormatCap;
				string positiveSuffixFormat = FormatCap;
				// DecimalPlaces and DecimalPoint default to '0' and '.', and a matching pattern
				// replaces the default instead of appending to it.
				string decimalPlacesFormat = FormatCap + "0";
				string decimalPointFormat = FormatCap + ".";

				for (int i = 0; ((i < selectedSetting.PatternNames.Count) && (i < selectedSetting.PatternValues.Count)); i++)
				{
					switch (selectedSetting.PatternNames[i])
					{
						case "Pattern":
							patternFormat += selectedSetting.PatternValues[i];
							break;
						case "PositivePrefix":
							positiveFormat += selectedSetting.PatternValues[i];
							break;
						case "PositiveSuffix":
							positiveSuffixFormat += selectedSetting.PatternValues[i];
							break;
						case "NegativePrefix":
							negativeFormat += selectedSetting.PatternValues[i];
							break;
						case "NegativeSuffix":
							negativeSuffixFormat += selectedSetting.PatternValues[i];
							break;
						case "DecimalPlaces":
							decimalPlacesFormat = FormatCap + selectedSetting.PatternValues[i];
							break;
						case "DecimalPoint":
							decimalPointFormat = FormatCap + selectedSetting.PatternValues[i];
							break;
					}
				}
				// With separator ',' and only Pattern 'hh:mm', this gives 'hh:mm' + ',0' + ',.' +
				// ',' + ',' + ',' + ',' = 'hh:mm,0,.,,,,'.
				this.Format = patternFormat + decimalPlacesFormat + decimalPointFormat + positiveFormat + positiveSuffixFormat + negativeFormat + negativeSuffixFormat;
			}
		}
		#endregion
	}
}
