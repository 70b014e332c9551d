using System.Collections.Generic;

namespace Ns.Controls.DB.UI.Search.BankSearch.Common
{
    public static class ConstCommon
    {
        /// <summary>Small kana (full- and half-width) and their normal-sized forms.</summary>
        public static readonly Dictionary<char, char> smallToLargeKana = new Dictionary<char, char>
        {
            { 'ぁ', 'あ' }, { 'ぃ', 'い' }, { 'ぅ', 'う' }, { 'ぇ', 'え' }, { 'ぉ', 'お' }, { 'っ', 'つ' }, { 'ゃ', 'や' }, { 'ゅ', 'ゆ' }, { 'ょ', 'よ' }, { 'ゎ', 'わ' },
            { 'ァ', 'ア' }, { 'ィ', 'イ' }, { 'ゥ', 'ウ' }, { 'ェ', 'エ' }, { 'ォ', 'オ' }, { 'ッ', 'ツ' }, { 'ャ', 'ヤ' }, { 'ュ', 'ユ' }, { 'ョ', 'ヨ' }, { 'ヮ', 'ワ' }, { 'ヵ', 'カ' }, { 'ヶ', 'ケ' },
            { 'ｧ', 'ｱ' }, { 'ｨ', 'ｲ' }, { 'ｩ', 'ｳ' }, { 'ｪ', 'ｴ' }, { 'ｫ', 'ｵ' }, { 'ｯ', 'ﾂ' }, { 'ｬ', 'ﾔ' }, { 'ｭ', 'ﾕ' }, { 'ｮ', 'ﾖ' },
        };
    }
}
