using System.Text.Json;
using System;
namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 用以實作將 Json Object 轉換為物件的類別。此類別為抽象類別，為所有 _JsonDeserializerConverter 的基礎。
	/// _JsonDeserializerConverter 是一個可以設定特定轉換方式的類別，用以特別指定對於某 Json 的轉換方式，
	/// 並可視情況配合「當遇到某 Json 時就使用某 _JsonDeserializerConverter 的判斷式」，來針對遇到的物件轉換為特定物件時。
	/// 此判斷式可以被設定於 _JsonDeserializerSettings，進而達到能自訂轉換方式與判斷式的目的。
	/// </summary>
	/// <typeparam name="T">此 _JsonDeserializerConverter 可轉換之物件類型</typeparam>
	public abstract partial class _JsonDeserializerConverter<T>
	{
		protected readonly bool _strictMode;
		/// <summary>
		/// 判斷 Json Object 是否應該由此 Converter 轉換為 <typeparamref name="T"/>。
		/// 實作此判斷時，不一定要使用 <paramref name="typeToConvert"/>，
		/// 因為「是否能轉換為 <typeparamref name="T"/>」與「typeToConvert」無直接關係。
		/// 另外，也不一定要使用 <paramref name="json"/>。預設一律允許轉換。
		/// </summary>
		/// <param name="typeToConvert">嘗試將某 Json 轉換為 typeToConvert</param>
		/// <param name="json">某 Json</param>
		/// <param name="settings">反序列化設定</param>
		/// <returns>是否允許轉換</returns>
		public virtual bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings){ return true; }
		/// <summary>
		/// 轉換方法，其轉換的基礎為 Json，並且僅能指定其原本的型別進行轉換。
		/// </summary>
		/// <param name="json">某 Json</param>
		/// <param name="option">反序列化設定</param>
		/// <returns>轉換後的物件</returns>
		public abstract T _fromJson(JsonElement json, _JsonDeserializerSettings option);
		/// <summary>
		/// 建構子
		/// </summary>
		/// <param name="strictMode">是否要求嚴格模式</param>
		public _JsonDeserializerConverter(bool strictMode)
		{
			_strictMode = strictMode;
		}
		/// <summary>
		/// 當處理遇到錯誤時，其決定如何回應需使用此方法。
		/// 若 _JsonDeserializerSettings 有設定 strictMode，則以其為準，否則使用此 _JsonDeserializerConverter 的 _strictMode。
		/// 當前為嚴格模式時，將會直接拋出 OptionError；不是嚴格模式時，不會拋出錯誤。
		/// </summary>
		/// <param name="value">引發錯誤的物件</param>
		/// <param name="settings">反序列化設定</param>
		/// <param name="errorCode">錯誤代碼</param>
		protected void _processError(JsonElement value, _JsonDeserializerSettings settings, ErrorCode errorCode = ErrorCode.UnexpectedValue)
		{
			// A strict mode set on the settings overrides the converter's own flag, in both
			// directions; null settings or an unset value fall back to the flag.
			bool isStrictMode = settings == null || settings.strictMode == null ? _strictMode : settings.strictMode.Value;
			// Outside strict mode errors are silent, so every caller must supply its own fallback
			// value after calling this.
			if (isStrictMode) throw new OptionError(errorCode, value);
		}
	}
}
