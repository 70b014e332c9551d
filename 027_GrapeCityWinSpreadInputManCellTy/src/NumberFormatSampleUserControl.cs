/*
 * Turns the selected number sample into one format string. The sample's Digit values come first.
 * The PositivePrefix, PositiveSuffix, NegativePrefix and NegativeSuffix values follow, and each of
 * those four sections starts with the culture list separator from
 * TimeSpanFormatSampleUserControl.FormatCap. When the custom item or nothing is selected, Format
 * is left as it was, unlike the base handler, which clears it.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// サンプル用("Sample Format"と書かれたグループボックス)のユーザーコントロールを表すクラスです。
	/// </summary>
	internal class NumberFormatSampleUserControl : SampleGroupBoxUserControl
	{
		#region 書式文字列の設定製作に使用するメソッド
		protected override void SampleList_SelectedIndexChanged(object sender, EventArgs e)
		{
			FormatSample setSample = null;
			FormatSetting formatSetting = this.EditFormatSetting;

			if (this.sampleList.SelectedItem != this._customListItem && this.sampleList.SelectedIndex != -1)
			{
				setSample = formatSetting.Samples[this.sampleList.SelectedIndex];
			}
			if (setSample != null)
			{ 
				string cap = TimeSpanFormatSampleUserControl.FormatCap;
				string decimalFormat = string.Empty;
				string negativeSuffixFormat = cap;
				string positiveFormat = cap;
				string positiveSuffixFormat = cap;
				string negativeFormat = cap;

				// Names and values are paired by position, and the loop stops at the shorter list.
				// A repeated name appends its value to the same section, and unknown names are
				// ignored.
				for (int i = 0; ((i < setSample.PatternNames.Count) && (i < setSample.PatternValues.Count)); i++)
				{
					switch (setSample.PatternNames[i])
					{
						case "Digit":
							decimalFormat += setSample.PatternValues[i];
							break;
						case "PositivePrefix":
							positiveSuffixFormat += setSample.PatternValues[i];
							break;
						case "PositiveSuffix":
							positiveFormat += setSample.PatternValues[i];
							break;
						case "NegativePrefix":
							negativeFormat += setSample.PatternValues[i];
							break;
						case "NegativeSuffix":
							negativeSuffixFormat += setSample.PatternValues[i];
							break;
					}
				}
				// Sections with no matching pattern still contribute their separator. With a
				// separator of ',' and a sample holding only Digit '##0' and PositivePrefix '+',
				// this yields '##0' + ',+' + ',' + ',' + ',' = '##0,+,,,'.
				this.Format = decimalFormat + positiveSuffixFormat + positiveFormat + negativeFormat + negativeSuffixFormat;
			}
		}
		#endregion
	}
}
