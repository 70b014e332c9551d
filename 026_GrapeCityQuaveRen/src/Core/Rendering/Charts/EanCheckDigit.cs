using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal struct EanCheckDigit
	{
		#region 共通定数
		/// <summary>
		/// FUNC1コード（ECIも兼用）
		/// </summary>
		public const char FUNC1 = (char)0x2000;

		/// <summary>
		/// CDCコード
		/// </summary>
		public const char CDC = (char)0x2001;
        
		/// <summary>
		/// リンクエージコード
		/// </summary>
		public const char LINKAGE = (char)0x2004;
        
		/// <summary>
		/// PLANEコード
		/// </summary>
		public const char PLANE = (char)0x2005;

		/// <summary>
		/// モジュラス10／ウェイト3のチェックデジットを求めます
		/// </summary>
		/// <param name="val">数字からなる文字列</param>
		/// <returns>チェックデジットの文字</returns>
		public static char GetCheckDigit(string val)
		{
			bool Odd = true;
			int m = 0;

			// Weights alternate 3, 1, … starting from the rightmost digit, so "12" gives 2×3 + 1×1
			// = 7 and check digit 3.
			foreach (char c in val.Reverse())
			{
				m += (Odd ? 3 : 1) * ((int)c - (int)'0');
				Odd = !Odd;
			}
			// A sum that is already a multiple of 10 gives '0', not '10'.
			int n = m % 10;
			if (n != 0)
				n = 10 - n;
			return (char)((int)'0' + n);
		}
		#endregion
	}
}
