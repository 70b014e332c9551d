using System;
using System.Collections.Generic;
using System.Linq;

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
    
        /// <summary>
        /// The definitions and the map as the page renderer's subreport service takes them: the
        /// map keyed by parent index.
        /// </summary>
        internal Tuple<List<string>, Dictionary<int, Dictionary<string, int>>> ToTuple()
        {
            return Tuple.Create(Definitions?.ToList() ?? new List<string>(),
                Map?.Select((m, i) => new { m, i }).Where(x => x.m != null).ToDictionary(x => x.i, x => x.m)
                    ?? new Dictionary<int, Dictionary<string, int>>());
        }
    }
}
