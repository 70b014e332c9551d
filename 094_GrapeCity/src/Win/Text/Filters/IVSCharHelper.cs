using System.Collections.Generic;

namespace GrapeCity.Win.Text.Filters
{
    internal static partial class IVSCharHelper
    {
        // IVDテーブル
        private static readonly Dictionary<int, int> IVD_Table = new Dictionary<int, int>()
        {
            {940141,(int)'\ue100'}, {940142,(int)'\ue101'}, {940145,(int)'\ue102'}, {940146,(int)'\ue103'}, {940353,(int)'\ue104'}, {940354,(int)'\ue105'}, {940372,(int)'\ue106'}, {940373,(int)'\ue107'}, {940374,(int)'\ue108'}, {940380,(int)'\ue109'}, {940381,(int)'\ue10a'}, {940394,(int)'\ue10b'}, {940398,(int)'\ue10c'}, {940399,(int)'\ue10d'}, {940402,(int)'\ue10e'}, {940405,(int)'\ue10f'}, {940406,(int)'\ue110'}, {940409,(int)'\ue111'}, {940571,(int)'\ue112'}, {940585,(int)'\ue113'}, {940586,(int)'\ue114'}, {940602,(int)'\ue115'}, {940608,(int)'\ue116'}, {940790,(int)'\ue117'}, {940799,(int)'\ue118'}, {940800,(int)'\ue119'}, {940803,(int)'\ue11a'}, {940809,(int)'\ue11b'}, {940813,(int)'\ue11c'}, {941006,(int)'\ue11d'}, {941027,(int)'\ue11e'}, {941035,(int)'\ue11f'}, {941039,(int)'\ue120'}, {941040,(int)'\ue121'}, {941043,(int)'\ue122'}, {941257,(int)'\ue123'}, {941258,(int)'\ue124'}, {941285,(int)'\ue125'}, {941286,(int)'\ue126'}, {941287,(int)'\ue127'}, {941288,(int)'\ue128'}, {941294,(int)'\ue129'}, {941723,(int)'\ue12a'}, {941736,(int)'\ue12b'}, {941737,(int)'\ue12c'}, {941738,(int)'\ue12d'}, {941754,(int)'\ue12e'}, {941755,(int)'\ue12f'}, {942237,(int)'\ue130'}, {942238,(int)'\ue131'}, {942239,(int)'\ue132'}, {942245,(int)'\ue133'}, {942246,(int)'\ue134'}
        };

        // バリエーションセレクタ（装飾）
        private const int IVS_DECORATION_MIN = 917760;    // U+E0100
        /// <summary>
        /// The block spans 917999 − 917760 + 1 = 240 code points, all beyond U+FFFF, so in a .NET
        /// string each selector takes a surrogate pair rather than one char.
        /// </summary>
        private const int IVS_DECORATION_MAX = 917999;    // U+E01EF
    }
}
