/*
 * Converts colors between "#rgb"/"#rrggbb" hex strings and "rgb(r,g,b)" strings, and builds linear
 * gradients from them. gradientColor parses both end colors with colorRgb, steps each channel by a
 * fixed amount, writes each step as an "rgb(...)" string and passes it through colorHex to get
 * "#RRGGBB". colorRgb throws on text that fails its hex pattern, while colorHex returns text it
 * cannot convert unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DataVisualization
{
	internal class ColorUtils
	{
		/// <summary>
		/// 颜色渐变
		/// </summary>
		public static object[] gradientColor(string startColor, string endColor, int step)
		{
			//计算R\G\B每一步的差值
			int[] s = colorRgb(startColor);
			int sR = s[0];
			int sG = s[1];
			int sB = s[2];

			int[] e = colorRgb(endColor);
			int eR = e[0];
			int eG = e[1];
			int eB = e[2];

			// Integer division drops the fraction: from #000000 to #0a0a0a in 4 steps each channel
			// moves by 10/4 = 2, so the entries are 00, 02, 04, 06. The first entry is the start
			// color and the last is start + step*(step-1).
			var stepR = (eR - sR) / step;
			var stepG = (eG - sG) / step;
			var stepB = (eB - sB) / step;

			var colorArray = new object[step];
			for (var i = 0; i < step; i++)
			{
				//颜色渐变
				string sColor = colorHex("rgb(" + (stepR * i + sR) + "," + (stepG * i + sG) + "," + (stepB * i + sB) + ")");

				colorArray[i] = sColor;
			}
			return colorArray;
		}

		/// <summary>
		/// 将颜色转换成RGB
		/// </summary>
		/// <param name="sColor">颜色</param>
		/// <returns>返回RGB数组，比如[R,G,B]</returns>
		public static int[] colorRgb(string sColor)
		{
			Regex reg = new Regex(@"^#([0-9a-fA-f]{3}|[0-9a-fA-f]{6})$");
			sColor = sColor.ToLower();
			if (!string.IsNullOrEmpty(sColor) && reg.IsMatch(sColor))
			{
				// A three-digit shorthand is widened by doubling each digit, so "#1af" becomes
				// "#11aaff".
				if (sColor.Length == 4)
				{
					string sColorNew = "#";
					for (int i = 1; i < 4; i += 1)
					{
						sColorNew += sColor[i].ToString() + sColor[i];
					}
					sColor = sColorNew;
				}
				//处理六位颜色值
				List<int> sColorChange = new List<int>();
				// Reads the digit pairs at offsets 1, 3 and 5 as base-16, so "#11aaff" gives [17,
				// 170, 255].
				for (int i = 1; i < 7; i += 2)
				{
					sColorChange.Add(Convert.ToInt32(sColor.Substring(i, 2), 16));
				}
				return sColorChange.ToArray();
			}
			else
				throw new System.Exception("Invalid color");

		}

		/// <summary>
		/// 将rgb表示方式转换为hex表示方式
		/// </summary>
		/// <param name="rgb">颜色</param>
		/// <returns>返回十六进制的颜色表示HEX</returns>
		public static string colorHex(string rgb)
		{
			string _this = rgb;
			var reg = new Regex(@"^#([0-9a-fA-f]{3}|[0-9a-fA-f]{6})$");

			if (new Regex(@"^(rgb|RGB)").IsMatch(_this))//由RGB到hex的转换
			{
				// Removes parentheses and "rgb"/"RGB", then splits on commas: "rgb(17,170,255)"
				// gives ["17", "170", "255"].
				string[] aColor = Regex.Replace(_this, @"(?:\(|\)|rgb|RGB)*", "").Split(',');
				string strHex = "#";
				for (int i = 0; i < aColor.Length; i++)
				{
					// "X2" writes at least two upper-case hex digits, so 17 gives "11" and 255
					// gives "FF".
					var hex = int.Parse(aColor[i]).ToString("X2");
					strHex += hex;
				}
				// Any result other than '#' plus six digits falls back to the input text; a
				// channel of 256 writes "100" and makes the length 8.
				if (strHex.Length != 7)
				{
					strHex = _this;
				}
				return strHex;
			}
			else if (reg.IsMatch(_this))
			{
				string aNum = _this.Substring(1);
				if (aNum.Length == 6)
				{
					return _this;
				}
				else if (aNum.Length == 3)
				{
					// Doubles each shorthand digit, so "#abc" becomes "#aabbcc".
					string numHex = "#";
					for (int i = 0; i < aNum.Length; i++)
					{
						numHex += (aNum[i].ToString() + aNum[i]);
					}
					return numHex;
				}
				else
				{
					return _this;
				}
			}
			else
			{
				return _this;
			}
		}
	}
}
