using System.Collections.Generic;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// サブレポートの定義と対応関係
    /// </summary>
    public class SubreportsInfo
    {
        /// <summary>
        /// 定義
        /// </summary>
        public string[] Definitions { get; }

        /// <summary>
        /// 対応関係
        /// </summary>
        public Dictionary<string, int>[] Map { get; }

        /// <summary>
        /// サブレポートの定義と対応関係
        /// </summary>
        /// <param name="definitions">定義</param>
        /// <param name="map">対応関係</param>
        public SubreportsInfo(string[] definitions, Dictionary<string, int>[] map)
        {
            this.Definitions = definitions;
            this.Map = map;
        }
    }
}
