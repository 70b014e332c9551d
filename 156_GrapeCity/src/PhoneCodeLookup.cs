/*
 * Resolves Japanese telephone area codes to prefecture, city and town entries read from a data
 * file. The static constructor picks the file location and builds a regex for the address text.
 * EnsureLoaded reloads the file's lines and a code-to-line-index map whenever the file's last
 * write time changes. SearchPhoneCodes validates a code and collects matching line indexes;
 * ToPhoneCodeInfos splits each line's address text by prefecture, ParseElements splits each listed
 * element into city and town, and CreatePhoneCodeInfos builds the results. The loaded data and the
 * compiled regex are static, shared by all instances and guarded by locks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class PhoneCodeLookup
{
    /// <summary>
    /// Same file name that the static constructor combines with whichever directory it settles on.
    /// </summary>
    internal const string ShigaiListFileName = "shigai_list.dat";
    /// <summary>
    /// Address lines from the loaded file; the values in codeIndex are used as positions in this
    /// array, so EnsureLoaded replaces both together.
    /// </summary>
    private static string[] dataLines;
    /// <summary>
    /// Serializes reloads in EnsureLoaded.
    /// </summary>
    private static readonly object loadLock = new object();
    /// <summary>
    /// Maps an area code, without its leading zero, to the indexes of the data lines for that code;
    /// taken from the reader in EnsureLoaded.
    /// </summary>
    private static Dictionary<string, List<int>> codeIndex;
    private static readonly object cacheLock = new object();
    /// <summary>
    /// City names that ParseElements matches by prefix for the listed codes before it tries the
    /// generic split, because several of them, such as 市川市, contain 市, 区 or 郡 before their end.
    /// </summary>
    private static Dictionary<string, string> specialCityNames;
    /// <summary>
    /// Relative default path; the static constructor replaces it in every branch except when the
    /// base directory is empty and one of the checked files exists.
    /// </summary>
    private static string dataFilePath = ".\\shigai_list.dat";
    /// <summary>
    /// Write time seen at the last load attempt; MinValue makes the first EnsureLoaded call read
    /// the file.
    /// </summary>
    private static DateTime lastWriteTime = DateTime.MinValue;
    /// <summary>
    /// Version of the data currently held; a reload that reports the same version keeps the
    /// existing arrays.
    /// </summary>
    private static Version loadedVersion = null;
    /// <summary>
    /// The 47 prefecture names, filled in the static constructor and joined into PrefecturePattern.
    /// </summary>
    private static string[] prefectures;

    /// <summary>
    /// CreatePhoneCodeInfos emits one entry per ward in this list when a city part reads ２３区.
    /// </summary>
    private static string[] tokyoWards = new string[] { "千代田区", "中央区", "港区", "新宿区", "文京区", "台東区", "墨田区", "江東区", "品川区", "目黒区", "大田区", "世田谷区", "渋谷区", "中野区", "杉並区", "豊島区", "北区", "荒川区", "板橋区", "練馬区", "足立区", "葛飾区", "江戸川区" };
    #region 正規表現

    /// <summary>
    /// One or more place-name characters: kana, CJK ideographs and compatibility blocks, 々, 「」,
    /// half-width katakana, the full-width hyphen, full-width digits and the long vowel mark. The
    /// other patterns repeat this class inline.
    /// </summary>
    private const string NameCharsPattern = "[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+";
    private static readonly string PrefecturePattern;
    /// <summary>
    /// Either the full-width or the half-width ideographic comma.
    /// </summary>
    private const string SeparatorPattern = "[、､]";
    private static readonly string PrefectureGroupPattern;
    /// <summary>
    /// A nested full-width parenthesis listing Name2 entries joined by commas and an optional 及び,
    /// ending in に限る or を除く followed by a period or question mark. The conditional takes に限る when
    /// it comes next and otherwise requires を除く.
    /// </summary>
    private const string SubConditionPattern = "(（((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*[、､]\\s*)*((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*及び\\s*)?(?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\\?]\\s*）)";
    /// <summary>
    /// A parenthesized condition listing Name entries, each with an optional nested sub-condition
    /// of the SubConditionPattern form, ending in Suffix. AddressPattern embeds this same text
    /// after each element name.
    /// </summary>
    private const string ConditionPattern = "(（((?<Name>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*(（((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*[、､]\\s*)*((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*及び\\s*)?(?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\\?]\\s*）)?\\s*[、､]\\s*)*((?<Name>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*(（((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*[、､]\\s*)*((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*及び\\s*)?(?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\\?]\\s*）)?\\s*及び\\s*)?(?<Name>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*(（((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*[、､]\\s*)*((?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)\\s*及び\\s*)?(?<Name2>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D\\uFF66-\\uFF9F\\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\\?]\\s*）)?(?<Suffix>(?(に限る)に限る|を除く))[。｡\\?]\\s*）)";
    /// <summary>
    /// Built in the static constructor: a prefecture, then elements separated by commas with an
    /// optional new prefecture after each comma, then a final element.
    /// </summary>
    private static readonly string AddressPattern;
    /// <summary>
    /// Compiled lazily by AddressRegex with a leading ^ and no end anchor, so any text after the
    /// last element is ignored.
    /// </summary>
    private static Regex addressRegex;
    /// <summary>
    /// Guards the lazy creation of addressRegex; the static constructor assigns it before any use.
    /// </summary>
    private static readonly object regexLock;
    #endregion

    static PhoneCodeLookup()
    {
        string path;

        path = string.Empty;
        try
        {
            // First choice is the directory in the JPAddressDataFileDirectory app setting. Any
            // exception from reading the configuration is swallowed, so the remaining sources are
            // tried.
            string configured = System.Configuration.ConfigurationManager.AppSettings["JPAddressDataFileDirectory"];
            if (!string.IsNullOrEmpty(configured))
            {
                // Backslashes become the platform separator, so a Windows-style setting still
                // combines correctly.
                path = Path.Combine(configured.Replace('\\', Path.DirectorySeparatorChar), "shigai_list.dat");
            }
        }
        catch
        {
        }

        if (!string.IsNullOrEmpty(path))
        {
            dataFilePath = path;
        }
        else if (!string.IsNullOrEmpty(path = AddressLookup.ReadRegistryDirectory()))
        {
            // Second choice is the directory returned by AddressLookup.ReadRegistryDirectory, when
            // that directory is non-empty.
            dataFilePath = Path.Combine(path, "shigai_list.dat");
        }
        else
        {
            // Last choice is the application base directory, kept if it holds this file or either
            // of the two other data files checked below.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (!string.IsNullOrEmpty(baseDir))
            {
                dataFilePath = Path.Combine(baseDir, "shigai_list.dat");
            }

            if (File.Exists(dataFilePath))
            {
                ;
            }
            else if (File.Exists(Path.Combine(baseDir, "KEN_ALL.DAT")))
            {
                ;
            }
            else if (File.Exists(Path.Combine(baseDir, "JIGYOSYO.DAT")))
            {
                ;
            }
            else
            {
                // None of the three files is in the base directory, so the path moves to the
                // common application data folder. It prefers the first subfolder when it exists
                // and uses the second otherwise; neither folder is checked for the file itself.
                path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                path = Directory.Exists(Path.Combine(path, @"SOLDENIX\JPAddress")) ? Path.Combine(path, @"SOLDENIX\JPAddress") : Path.Combine(path, @"GrapeCity\JPAddress");
                dataFilePath = Path.Combine(path, "shigai_list.dat");
            }
        }

        prefectures = new string[]
        {
            "北海道",
            "青森県",
            "岩手県",
            "宮城県",
            "秋田県",
            "山形県",
            "福島県",
            "茨城県",
            "栃木県",
            "群馬県",
            "埼玉県",
            "千葉県",
            "東京都",
            "神奈川県",
            "新潟県",
            "富山県",
            "石川県",
            "福井県",
            "山梨県",
            "長野県",
            "岐阜県",
            "静岡県",
            "愛知県",
            "三重県",
            "滋賀県",
            "京都府",
            "大阪府",
            "兵庫県",
            "奈良県",
            "和歌山県",
            "鳥取県",
            "島根県",
            "岡山県",
            "広島県",
            "山口県",
            "徳島県",
            "香川県",
            "愛媛県",
            "高知県",
            "福岡県",
            "佐賀県",
            "長崎県",
            "熊本県",
            "大分県",
            "宮崎県",
            "鹿児島県",
            "沖縄県"
        };
        // Joins the names into one alternation, e.g. (北海道|青森県|...|沖縄県). The first flag keeps a
        // separator from coming before the first name.
        var sb = new StringBuilder();
        sb.Append("(");
        bool first = true;
        foreach (var pre in prefectures)
        {
            if (first == false)
            {
                sb.Append("|");
            }
            sb.Append(pre);
            first = false;
        }
        sb.Append(")");
        PrefecturePattern = sb.ToString();
        #region 正規表現
        // PrefecturePattern must be built before these two lines, because both wrap it in the
        // named group PrefectureName.
        PrefectureGroupPattern = "(?<PrefectureName>" + PrefecturePattern + ")";
        // PrefectureGroupPattern appears at the start and again, optionally, after each comma,
        // which lets ToPhoneCodeInfos find several prefectures in one line.
        AddressPattern = PrefectureGroupPattern + @"((?<Element>(?<ElementName>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(（((?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?\s*[、､]\s*)*((?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?\s*及び\s*)?(?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?(?<Suffix>(?(に限る)に限る|を除く))[。｡\?]\s*）)?)[、､]" + PrefectureGroupPattern + @"?)*" + @"(?<Element>(?<ElementName>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(（((?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?\s*[、､]\s*)*((?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?\s*及び\s*)?(?<Name>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*(（((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*[、､]\s*)*((?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)\s*及び\s*)?(?<Name2>[\u3300-\u4DBF\u3041-\u30FA\u4E00-\u9FFF\uF900-\uFAFF\u3005\u300C\u300D\uFF66-\uFF9F\uFF0D０-９ー]+)(?<Suffix2>(?(に限る)に限る|を除く))[。｡\?]\s*）)?(?<Suffix>(?(に限る)に限る|を除く))[。｡\?]\s*）)?)";
        #endregion
        regexLock = new object();
        // Runs last; the table must exist before ParseElements is first called.
        InitializeSpecialCityNames();
    }

    // 市外局番
    private static void InitializeSpecialCityNames()
    {
        // Keys carry the leading zero because ParseElements receives the code as 0 plus the file's
        // digits. A duplicate key would make Add throw inside the type initializer.
        specialCityNames = new Dictionary<string, string>();

        specialCityNames.Add("0268", "小県郡");
        specialCityNames.Add("0436", "市原市");
        specialCityNames.Add("0533", "蒲郡市");
        specialCityNames.Add("0575", "郡上市");
        specialCityNames.Add("0581", "山県市");
        specialCityNames.Add("0744", "高市郡");
        specialCityNames.Add("0745", "高市郡");
        specialCityNames.Add("0743", "大和郡山市");
        specialCityNames.Add("0829", "廿日市市");
        specialCityNames.Add("0942", "小郡市");
        specialCityNames.Add("0985", "東諸県郡");
        specialCityNames.Add("0986", "北諸県郡");
        specialCityNames.Add("0984", "西諸県郡");
        specialCityNames.Add("024", "郡山市");
        specialCityNames.Add("047", "市川市");
        specialCityNames.Add("059", "四日市市");
        specialCityNames.Add("0135", "余市郡");
    }
    internal static string DataDirectory
    {
        // Directory part of the resolved data file path.
        get { return Path.GetDirectoryName(dataFilePath); }
    }
    private static string[] DataLines
    {
        get
        {
            // Triggers a load only while the array is still null; it stays null if the reader
            // reports nothing loaded.
            if (dataLines == null)
            {
                EnsureLoaded();
            }
            return dataLines;
        }
    }
    private Dictionary<string, List<int>> CodeIndex
    {
        get
        {
            // Loads on first access only; after that, reloads happen through the EnsureLoaded call
            // in SearchPhoneCodes.
            if (codeIndex == null)
            {
                EnsureLoaded();
            }
            return codeIndex;
        }
    }
    /// <summary>
    /// Throws InvalidOperationException for a null owner. The owner is not stored, since all state
    /// is static.
    /// </summary>
    internal PhoneCodeLookup(GrapeCity.Win.Spread.InputMan.CellType.GcAddress owner)
    {
        if (owner == null)
        {
            throw new InvalidOperationException();
        }
    }
    private static Regex AddressRegex
    {
        get
        {
            // Double-checked locking: the unlocked test skips the lock once the regex exists, and
            // the second test stops two threads that both saw null from each building one.
            if (addressRegex == null)
            {
                lock (regexLock)
                {
                    if (addressRegex == null)
                    {
                        addressRegex = new Regex("^" + AddressPattern, RegexOptions.Singleline);
                    }
                }
            }
            return addressRegex;
        }
    }
    public IEnumerable<GrapeCity.Win.JPAddress.PhoneCodeInfo> GetPhoneCodes(string code)
    {
        // Exact-match lookup.
        return SearchPhoneCodes(code, true);
    }
    /// <summary>
    /// Returns an empty array for null, empty, a code not starting with 0, a lone 0, or any
    /// non-numeric character after the 0; otherwise it looks up the digits after the 0. For 0312
    /// the key is 312; with exactMatch false, every key starting with 312 contributes, in the
    /// dictionary's key order.
    /// </summary>
    public IEnumerable<GrapeCity.Win.JPAddress.PhoneCodeInfo> SearchPhoneCodes(string code, bool exactMatch)
    {
        if (string.IsNullOrEmpty(code))
        {
            return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
        }
        if (code[0] != '0')
        {
            return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
        }
        if (code.Length <= 1)
        {
            return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
        }
        code = code.Substring(1);
        // char.IsNumber accepts any Unicode numeric character, not only ASCII digits.
        for (int i = 0; i < code.Length; i++)
        {
            int digit = 0;
            if (char.IsNumber(code[i]))
            {
                digit = 1;
            }
            if (digit == 0)
            {
                return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
            }
        }
        // Reloads first if the file's write time changed, so the map read next is current.
        EnsureLoaded();

        var map = CodeIndex;
        var result = new List<int>();
        if (exactMatch)
        {
            if (CodeIndex.ContainsKey(code))
            {
                result.AddRange(map[code]);
            }
        }
        else
        {
            foreach (var key in CodeIndex.Keys)
            {
                if (key.StartsWith(code, StringComparison.OrdinalIgnoreCase))
                {
                    result.AddRange(map[key]);
                }
            }
        }

        // No match returns an empty array without calling ToPhoneCodeInfos.
        if (result.Count == 0)
        {
            return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
        }
        return ToPhoneCodeInfos(result);
    }
    /// <summary>
    /// Splits each Element capture of one prefecture's text into a city and a town, using the code
    /// to look up a special city name.
    /// </summary>
    private static IEnumerable<GrapeCity.Win.JPAddress.PhoneCodeInfo> ParseElements(string text, string prefecture, string code)
    {
        Regex areg = AddressRegex;
        if (!areg.IsMatch(text))
        {
            return new GrapeCity.Win.JPAddress.PhoneCodeInfo[0];
        }

        var m = areg.Match(text);
        var result = new List<GrapeCity.Win.JPAddress.PhoneCodeInfo>();
        var name1 = string.Empty;
        var name2 = string.Empty;
        // Each Element is a name plus its optional parenthesized condition.
        foreach (var capture in m.Groups["Element"].Captures)
        {
            var element = capture.ToString();
            var found = false;
            // For code 047 and element 市川市大野町, the special name gives city 市川市 and town 大野町; the
            // generic split below would stop after the first 市 and give city 市.
            if (specialCityNames.ContainsKey(code))
            {
                if (element.StartsWith(specialCityNames[code]))
                {
                    var nt = specialCityNames[code];
                    name1 = nt;
                    name2 = element.Substring(nt.Length);
                    found = true;
                }
            }

            if (!found)
            {
                // Picks the earliest position just after a 市, 区 or 郡 that is not the last
                // character. For 甲市乙区丙町, 市 gives end 2 and the later 区 is skipped, so city is 甲市
                // and town is 乙区丙町. An element whose only such character is its last, like 甲市,
                // stays whole with an empty town.
                var end = element.Length;
                foreach (var key2 in new char[] { '市', '区', '郡' })
                {
                    var i = element.IndexOf(key2) + 1;
                    if (i <= 0)
                    {
                        continue;
                    }
                    if (i >= end)
                    {
                        continue;
                    }
                    end = i;
                }
                name1 = element.Substring(0, end);
                name2 = element.Substring(end);
            }

            // A town part that is only a parenthesized condition, such as （乙町に限る。）, loses its
            // outer parentheses; a town with text before the parenthesis keeps them.
            if (name2.StartsWith("（"))
            {
                if (name2.EndsWith("）"))
                {
                    name2 = name2.Substring(1, name2.Length - 2);
                }
            }

            result.AddRange(CreatePhoneCodeInfos(prefecture, code, name1, name2));
        }
        return result;
    }
    /// <summary>
    /// A city of exactly ２３区, with full-width digits, expands into one entry per ward in
    /// tokyoWards, all sharing the same town; any other city yields a single entry.
    /// </summary>
    private static IEnumerable<GrapeCity.Win.JPAddress.PhoneCodeInfo> CreatePhoneCodeInfos(string prefecture, string code, string city, string town)
    {
        List<GrapeCity.Win.JPAddress.PhoneCodeInfo> result = new List<GrapeCity.Win.JPAddress.PhoneCodeInfo>();
        if (city == "２３区")
        {
            var item = tokyoWards;
            for (int i = 0; i < item.Length; i++)
            {
                var value = item[i];
                result.Add(new GrapeCity.Win.JPAddress.PhoneCodeInfo(code, prefecture, value, town));
            }
        }
        else
        {
            result.Add(new GrapeCity.Win.JPAddress.PhoneCodeInfo(code, prefecture, city, town));
        }
        return result;
    }
    /// <summary>
    /// Turns data line indexes into results. Each line is split on commas: field 1 holds the
    /// address text and field 2 the code digits without the leading zero, which is added back here.
    /// </summary>
    private static IEnumerable<GrapeCity.Win.JPAddress.PhoneCodeInfo> ToPhoneCodeInfos(List<int> indexes)
    {
        var data = DataLines;
        var result = new List<GrapeCity.Win.JPAddress.PhoneCodeInfo>();
        var areg = AddressRegex;
        for (var i = 0; i < indexes.Count; i++)
        {
            var items = data[indexes[i]].Split(',');
            var element = items[1];
            var prefix = "0" + items[2];

            // A line whose address text doesn't match is skipped, after breaking into an attached
            // debugger.
            if (areg.IsMatch(element) == false)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                continue;
            }

            var m = areg.Match(element);
            var elements = m.Groups["PrefectureName"].Captures;
            // Several prefecture captures mean the text lists areas in more than one prefecture,
            // so the text is cut at each capture's start. For 青森県甲町、岩手県乙町, captures at 0 and 6
            // give the slices 青森県甲町、 and 岩手県乙町. The trailing comma is ignored because the regex
            // has no end anchor.
            if (elements.Count > 1)
            {
                var ms = new List<int>();
                var ns = new List<string>();
                foreach (Capture item in elements)
                {
                    if (item.Length == 0)
                    {
                        continue;
                    }
                    ms.Add(item.Index);
                    ns.Add(item.Value);
                }
                // Each slice runs from one prefecture's start to the next; the last slice, added
                // after the loop, runs to the end of the text.
                for (var j = 0; j < ms.Count - 1; j++)
                {
                    var index = ms[j];
                    var endidx = ms[j + 1];
                    var name = ns[j];
                    result.AddRange(ParseElements(element.Substring(index, endidx - index), name, prefix));
                }
                result.AddRange(ParseElements(element.Substring(ms[ms.Count - 1]), ns[ms.Count - 1], prefix));
                continue;
            }
            // With a single prefecture, the whole text is parsed once.
            if (elements.Count == 1)
            {
                result.AddRange(ParseElements(element, m.Groups["PrefectureName"].Value, prefix));
                continue;
            }
            System.Diagnostics.Debugger.Break();
        }
        return result;
    }
    /// <summary>
    /// Reloads when the file's write time differs from the recorded one. The check is repeated
    /// inside the lock, so only one thread reads the file for a given change.
    /// </summary>
    private static void EnsureLoaded()
    {
        DateTime fd = File.GetLastWriteTime(dataFilePath);
        if (fd != lastWriteTime)
        {
            lock (loadLock)
            {
                if (fd == lastWriteTime)
                {
                    return;
                }
                var fm = new ShigaiListReader(dataFilePath);
                fm.Load();
                // A failed load or an unchanged version still records the write time, so the
                // reader isn't run again until the file changes, and the previous lines and map
                // stay in use.
                if (!fm.IsLoaded || fm.FileVersion == loadedVersion)
                {
                    lastWriteTime = fd;
                    return;
                }
                loadedVersion = fm.FileVersion;
                fm.ReadMetadata();
                // The lines come from the reader's Comment text. Splitting on CR and LF with empty
                // entries removed gives one entry per line, and the map's indexes are used against
                // this array.
                dataLines = fm.Comment.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                codeIndex = fm.CodeIndex;
                // Set last, after both arrays have been replaced.
                lastWriteTime = fd;
            }
        }
    }
}
