/*
 * Normalizes a list of strings. Null items are dropped by default, and empty and null lists can be
 * swapped for each other. An optional expected count turns a list of any other size into null.
 */
using System.Text.Json;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 實作一個處理的函式驗證 'string[]' 的類別
	/// </summary>
	public class _StringArrayValidator : _BaseValidator<List<string>>
	{
		private bool _emptyAsNull;
		private bool _nullAsEmpty;
		private bool _filterOutNullItem;
		private double? _expectedCount;
		public _StringArrayValidator(bool strictMode, bool emptyAsNull = false, bool nullAsEmpty = false, bool filterOutNullItem = true, double? expectedCount = null) : base(strictMode)
		{
			this._emptyAsNull = emptyAsNull;
			this._nullAsEmpty = nullAsEmpty;
			this._filterOutNullItem = filterOutNullItem;
			this._expectedCount = expectedCount;
		}
		/// <summary>
		/// 驗證函式
		/// </summary>
		/// <param name="value">要驗證的值</param>
		/// <param name="propName">指定驗證來自哪個屬性</param>
		/// <param name="instance">指定驗證來自哪個物件</param>
		/// <returns>經過驗證後的的物件</returns>
		public override List<string> validate(List<string> value, string propName, object instance)
		{
			var v2 = value;
			// Filtering runs first, so the later rules see only non-null items; for example, ["a",
			// null] counts as 1.
			if (this._filterOutNullItem) if (v2 != null) v2 = v2.filter(item => item != null);
			// With both flags set, an empty list becomes null and a null list becomes empty,
			// because the else branch still runs when the list is null.
			if (this._emptyAsNull && v2 != null && v2.Count == 0) { v2 = null; }
			else if (this._nullAsEmpty) { if (v2 == null) { v2 = new List<string>(); } }
			if (this._expectedCount != null)
			{
				// A null list skips the count check entirely.
				if (v2 != null)
				{
					if (v2.Count != this._expectedCount) { this._processError(v2, propName, instance, GrapeCity.DataVisualization.Chart.ErrorCode.UnexpectedValue); return null; }
				}
			}
			return v2;
		}
	}
}
