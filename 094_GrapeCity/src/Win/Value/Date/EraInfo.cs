using System;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// One era's name forms and its inclusive date span.
	/// </summary>
	internal class EraInfo : ICloneable
	{
		#region  Field

		private int _era;
		private DateTime _startTime;
		private DateTime _endTime;
		private String _eraName;
		private String _abbreviatedEraName;
		private String _englishEraName;
		private String _symbolEraName;

		#endregion

		#region Constructor/Dispose

		/// <summary>
		/// EraInfo 类的新实例。
		/// </summary>
		/// <param name="era"></param>
		/// <param name="startTime"></param>
		/// <param name="endTime"></param>
		/// <param name="eraName"></param>
		/// <param name="abbreviatedEraName"></param>
		/// <param name="englishEraName"></param>
		/// <param name="symbolEraName"></param>
		public EraInfo(int era, DateTime startTime, DateTime endTime,
			String eraName, String abbreviatedEraName,
			String englishEraName, String symbolEraName)
		{
			_era = era;
			_startTime = startTime;
			_endTime = endTime;
			_eraName = eraName;
			_abbreviatedEraName = abbreviatedEraName;
			_englishEraName = englishEraName;
			_symbolEraName = symbolEraName;
		}

		#endregion

		#region Property

		///<summary>
		///时期
		///</summary>
		public int Era { get { return _era; } }

		///<summary>
		///开始时间
		///</summary>
		public DateTime StartTime { get { return _startTime; } }

		///<summary>
		///结束时间
		///</summary>
		public DateTime EndTime { get { return _endTime; } }

		///<summary>
		///纪元名称
		///</summary>
		public String EraName { get { return _eraName; } }

		///<summary>
		///纪元名称缩写
		///</summary>
		public String AbbreviatedEraName { get { return _abbreviatedEraName; } }

		///<summary>
		///英文纪元名称
		///</summary>
		public String EnglishEraName { get { return _englishEraName; } }

		///<summary>
		///纪元符号
		///</summary>
		public String SymbolEraName { get { return _symbolEraName; } }

		#endregion

		#region Mehod

		/// <summary>
		/// 是否有效。
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		public Boolean IsValid(DateTime dateTime)
		{
			// Both ends are inclusive, so a date equal to EndTime is still in this era.
			return dateTime >= StartTime && dateTime <= EndTime;
		}

		#endregion

		#region ICloneable 成员

		/// <summary>
		/// 创建此成员的副本。
		/// </summary>
		/// <returns>
		/// 返回的克隆副本。
		/// </returns>
		public object Clone()
		{
			// A shallow copy is enough because every field is a value type or a string.
			return this.MemberwiseClone();
		}

		#endregion
	}
}
