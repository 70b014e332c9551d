using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using System;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 將 Json Object 轉換為特定 IOption 的類別。
	/// </summary>
	public class _OptionConverter : _BaseOptionConverter<IOption>
	{
		private string _optionType;
		private bool _emptyReturnNull;
		private bool _nonNullReturnDefaultOption;
		private ErrorCode _errorCode;
		/// <summary>
		/// 建構子
		/// </summary>
		/// <param name="strictMode">是否啟用嚴格模式</param>
		/// <param name="optionType">指定欲轉換為某特定 IOption 的參數</param>
		/// <param name="emptyReturnNull">當來源物件為空時，是否回傳 null</param>
		/// <param name="nonNullReturnDefaultOption">當來源物件不為 Json Object 時，是否回傳預設的 IOption；否則回傳 null</param>
		/// <param name="errorCode">若來源物件不為 Json Object 時，要使用的錯誤代碼</param>
		public _OptionConverter(bool strictMode, string optionType, bool emptyReturnNull = false, bool nonNullReturnDefaultOption = false, ErrorCode errorCode = ErrorCode.UnexpectedValue) : base(strictMode)
		{
			this._optionType = optionType;
			this._emptyReturnNull = emptyReturnNull;
			this._nonNullReturnDefaultOption = nonNullReturnDefaultOption;
			this._errorCode = errorCode;
		}
		public override IOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			// Missing input gives null, not a default option object.
			if (json._isNoneOrUndefined()) return default;
			if (this._emptyReturnNull)
			{
				// With emptyReturnNull an empty array counts as absent, so it returns null without
				// an error.
				if (json._isEmptyArray()) return default;
			}
			// Non-object input is reported first; then, if nonNullReturnDefaultOption is set, a
			// default option of the configured type is built from null JSON, otherwise null is
			// returned.
			if (!json._isObject()) { _processError(json, settings, this._errorCode); if (!this._nonNullReturnDefaultOption) return default; return _System__JsonDeserializers._fromJson<IOption>(this._optionType, null, settings); }
			return _System__JsonDeserializers._fromJson<IOption>(this._optionType, json, settings);
		}
	}
}
