namespace GrapeCity.QuaveRen.JpCalendar
{
    using System;

    /// <summary>
    /// 和暦がいつからいつまで存在したのかを管理するクラスです。
    /// </summary>
    public sealed class EraInfo : ICloneable
    {
        /// <summary>
        /// 指定された情報でクラスを初期化します。
        /// </summary>
        /// <param name="era">元号番号</param>
        /// <param name="startTime">元号開始日</param>
        /// <param name="endTime">元号終了日</param>
        /// <param name="eraName">正式名称</param>
        /// <param name="abbreviatedEraName">省略形名称</param>
        /// <param name="englishEraName">英語表記名称</param>
        /// <param name="symbolEraName">一文字表記名称</param>
        public EraInfo(
            int era,
            DateTime startTime,
            DateTime endTime,
            string eraName,
            string abbreviatedEraName,
            string englishEraName,
            string symbolEraName)
        {
            // Nothing is checked here. A start after the end makes IsValid false for every date,
            // and null names are kept as given. Values are fixed once constructed, since every
            // setter is private.
            this.Era = era;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.EraName = eraName;
            this.AbbreviatedEraName = abbreviatedEraName;
            this.EnglishEraName = englishEraName;
            this.SymbolEraName = symbolEraName;
        }

        /// <summary>
        /// 元号番号を取得します。
        /// </summary>
        /// <value>この年号の番号</value>
        public int Era
        {
            get;
            private set;
        }

        /// <summary>
        /// 元号開始年月日を取得します。
        /// </summary>
        /// <value>この年号開始年月日</value>
        public DateTime StartTime
        {
            get;
            private set;
        }

        /// <summary>
        /// 元号終了年月日を取得します。
        /// </summary>
        /// <value>この年号終了年月日</value>
        public DateTime EndTime
        {
            get;
            private set;
        }

        /// <summary>
        /// 元号名称を取得します。
        /// </summary>
        /// <value>この年号の名称(日本語)</value>
        public string EraName
        {
            get;
            private set;
        }

        /// <summary>
        /// 略称表記の元号名称を取得します。
        /// </summary>
        /// <value>この年号の省略形の名称(日本語)</value>
        public string AbbreviatedEraName
        {
            get;
            private set;
        }

        /// <summary>
        /// 英語表記の元号名称を取得します。
        /// </summary>
        /// <value>この年号の英語表記の名称</value>
        public string EnglishEraName
        {
            get;
            private set;
        }

        /// <summary>
        /// 記号表記の元号名称を取得します。
        /// </summary>
        /// <value>この年号の記号表記の名称</value>
        public string SymbolEraName
        {
            get;
            private set;
        }

        /// <summary>
        /// 指定された日付が年号情報に含まれているかを取得します。
        /// </summary>
        /// <param name="dateTime">日時情報</param>
        /// <returns>範囲内か</returns>
        public bool IsValid(DateTime dateTime)
        {
            // Both ends are inclusive and the time of day counts. With an EndTime at midnight, any
            // later time on that last day falls outside the era. DateTime comparison ignores Kind.
            return dateTime >= this.StartTime && dateTime <= this.EndTime;
        }

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public object Clone()
        {
            // A shallow copy is enough: every member is a value type or an immutable string, so
            // the clone shares nothing that can change.
            return this.MemberwiseClone();
        }
    }
}
