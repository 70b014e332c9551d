/*
 * Answers Japanese address queries from a comma-separated data file, loaded into static arrays
 * that every instance shares. It looks up prefectures, cities and towns by code, searches by
 * postal code, by names or by free text, and matches typed addresses by prefix. The static
 * constructor fixes the data path. InitializeData rebuilds the rows, block offsets, prefecture
 * list and postal-prefix index when the file's write time and version change, and queries reach it
 * directly or through the lazy properties. Queries find a prefecture block through the offset
 * table, split each row into columns, and fold floor and parenthesised names into parent towns
 * with an empty code. GetTownsByCityName later expands these parents through a fixed chain of
 * expanders, while free text is compared through a chain of matchers that also accept kanji
 * numerals and numbered block ranges.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Win.JPAddress;
using AddressInfo = GrapeCity.Win.Spread.InputMan.CellType.AddressInfo;
using CompanyAddressInfo = GrapeCity.Win.Spread.InputMan.CellType.CompanyAddressInfo;
using GcJPAddress = GrapeCity.Win.Spread.InputMan.CellType.GcAddress;
using RegionInfo = GrapeCity.Win.JPAddress.RegionInfo;

/// <summary>
/// Instances keep no state of their own; every query reads the static fields, so all instances see
/// the same loaded file.
/// </summary>
internal class AddressLookup
{
    /// <summary>
    /// File name joined to whichever directory the static constructor settles on.
    /// </summary>
    internal const string DataFileName = "KEN_ALL.DAT";

    /// <summary>
    /// SoldenixDirectory and GrapeCityDirectory name folders below a base folder;
    /// GrapeCityDirectory also forms the key Software\GrapeCity\JPAddress that
    /// ReadRegistryDirectory opens under LocalMachine.
    /// </summary>
    internal const string SoldenixDirectory = @"SOLDENIX\JPAddress";
    internal const string GrapeCityDirectory = @"GrapeCity\JPAddress";

    /// <summary>
    /// One data-file line per element, in file order. Each is a comma-separated row read by column
    /// position: 0 the city code, 2 the postal code, 3 to 5 the prefecture, city and town kana, 6
    /// to 8 the matching names, and 12 a flag tested by SearchByPostalCodeCore.
    /// </summary>
    private static string[] data;

    /// <summary>
    /// Guards the rebuild in InitializeData so two threads never replace the arrays at the same
    /// time.
    /// </summary>
    private static readonly object lockObject = new object();

    /// <summary>
    /// Row numbers in data where each block begins. The code treats block n as rows indexes[n] up
    /// to indexes[n+1], or to the end of data for the last block, and expects a block's first row
    /// to start with its two-digit prefecture code.
    /// </summary>
    private static int[] indexes;

    /// <summary>
    /// Prefecture list searched by code or name; its order decides which prefecture wins a prefix
    /// match in SearchByFullAddress and MatchAddressPrefix.
    /// </summary>
    private static RegionInfo[] prefectures;

    /// <summary>
    /// Maps the first three postal-code digits to block numbers, which are positions in indexes; a
    /// missing key makes SearchByPostalCodeCore scan every block.
    /// </summary>
    private static Dictionary<string, List<int>> indexesMap;

    /// <summary>
    /// Full path of the data file; the static constructor replaces this relative default.
    /// </summary>
    private static string dataPath = @".\KEN_ALL.DAT";

    /// <summary>
    /// Write time seen at the last check; MinValue differs from any time the file system reports,
    /// so the first call attempts a load.
    /// </summary>
    private static DateTime dataFileLastWriteTime = DateTime.MinValue;

    /// <summary>
    /// Version of the loaded file; an unchanged version skips the rebuild even when the write time
    /// has moved.
    /// </summary>
    private static Version dataFileVersion;

    /// <summary>
    /// Composite matcher, built once on first use by the Matcher property.
    /// </summary>
    private static IAddressMatcher matcher;

    /// <summary>
    /// Taken only while matcher is being built.
    /// </summary>
    private static object matcherLock = new object();

    /// <summary>
    /// Ordered expander chain, built once on first use by the Expanders property; the order decides
    /// which pattern claims a text.
    /// </summary>
    private static List<IAddressExpander> expanders;

    private static object expandersLock = new object();

    #region Instance Paths
    /// <summary>
    /// Chooses dataPath once, in this order: the JPAddressDataFileDirectory app setting, the
    /// registry directory, the application base directory, then a folder under common application
    /// data. Each source that yields a value returns early, so later sources are never consulted.
    /// Example: an app setting of C:\data gives C:\data joined with DataFileName, with backslashes
    /// first turned into the platform separator.
    /// </summary>
    static AddressLookup()
    {
        string jpaddressDataDirectory = string.Empty;

        try
        {
            // Any configuration exception is swallowed, so a broken config file falls through to
            // the registry lookup.
            string value = ConfigurationManager.AppSettings["JPAddressDataFileDirectory"];
            if (!string.IsNullOrEmpty(value))
                jpaddressDataDirectory = Path.Combine(value.Replace('\\', Path.DirectorySeparatorChar), DataFileName);
        }
        catch
        {
        }

        if (!string.IsNullOrEmpty(jpaddressDataDirectory)) // Appsettings
        {
            dataPath = jpaddressDataDirectory;
            return;
        }

        jpaddressDataDirectory = ReadRegistryDirectory();
        if (!string.IsNullOrEmpty(jpaddressDataDirectory)) // RegistryKey
        {
            dataPath = Path.Combine(jpaddressDataDirectory, DataFileName);
            return;
        }

        string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        if (!string.IsNullOrEmpty(baseDirectory))
            dataPath = Path.Combine(baseDirectory, DataFileName);
        // Any one of three file names beside the application keeps dataPath at the base directory,
        // even when the file found is not DataFileName itself.
        if (!File.Exists(dataPath) && !File.Exists(Path.Combine(baseDirectory, @"shigai_list.dat")) && !File.Exists(Path.Combine(baseDirectory, @"JIGYOSYO.DAT")))
        {
            // No data file beside the application, so try the default data path
            var commonApplicationData = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The SOLDENIX folder wins when it exists. Otherwise the GrapeCity folder is used,
            // whether or not it exists.
            var path = Directory.Exists(Path.Combine(commonApplicationData, @"SOLDENIX\JPAddress")) ?
                Path.Combine(commonApplicationData, @"SOLDENIX\JPAddress") :
                Path.Combine(commonApplicationData, @"GrapeCity\JPAddress");
            dataPath = Path.Combine(path, DataFileName);
        }
    }

    /// <summary>
    /// Return jpaddress data settings made by installer
    /// </summary>
    internal static string ReadRegistryDirectory()
    {
        // Reads the default value of the key. Any exception, such as one from a missing value or
        // denied access, leaves the empty string, which the static constructor treats as not
        // configured.
        var jpaddressDataDirectory = string.Empty;

        try
        {
            var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software" + @"\" + GrapeCityDirectory);
            if (rk != null)
                jpaddressDataDirectory = rk.GetValue(string.Empty).ToString();
        }
        catch
        {
        }

        return jpaddressDataDirectory;
    }

    /// <summary>
    /// JPaddress data directory path
    /// </summary>
    internal static string DataFileDirectory
    {
        // Derived from dataPath, so it names the folder the static constructor chose, whether or
        // not the file exists there.
        get { return Path.GetDirectoryName(dataPath); }
    }
    #endregion

    /// <summary>
    /// The four lazy properties load only while their array is still null and do not recheck the
    /// write time; the public queries call InitializeData first to pick up a changed file.
    /// </summary>
    private string[] Data
    {
        get
        {
            if (data == null)
                InitializeData();

            return data;
        }
    }

    private RegionInfo[] Prefectures
    {
        get
        {
            if (prefectures == null)
                InitializeData();

            return prefectures;
        }
    }

    private int[] Indexes
    {
        get
        {
            if (indexes == null)
                InitializeData();

            return indexes;
        }
    }

    private Dictionary<string, List<int>> TownIndexees
    {
        get
        {
            if (indexesMap == null)
                InitializeData();

            return indexesMap;
        }
    }

    /// <summary>
    /// A null control is rejected with InvalidOperationException rather than ArgumentNullException.
    /// </summary>
    internal AddressLookup(GcJPAddress address)
    {
        if (address == null)
            throw new InvalidOperationException();
    }

    #region public
    /// <summary>
    /// Gets prefecture by the specified 2-byte code.
    /// </summary>
    /// <returns>prefecture</returns>
    public RegionInfo FindRegionByCode(string code)
    {
        // Only exactly two characters pass. char.IsNumber also admits non-ASCII numerals, so the
        // code is then compared as text against each prefecture's Code.
        if (string.IsNullOrEmpty(code) || code.Length != 2)
            return null;

        for (int n = 0; n < code.Length; n++)
        {
            if (char.IsNumber(code[n]) == false)
                return null;
        }

        InitializeData();

        // Linear scan that returns the first prefecture with an equal code, or null when none
        // matches.
        RegionInfo nodes = null;
        foreach (RegionInfo nd in this.Prefectures)
        {
            if (nd.Code != code)
                continue;
            nodes = nd;
            break;
        }
        return nodes;
    }

    /// <summary>
    /// Get cities by the specified 2-byte or 5-byte code.
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public IEnumerable<RegionInfo> FindRegionsByCode(string code)
    {
        // Accepts a two-digit prefecture code, which returns all its cities, or a five-digit city
        // code, which returns at most that one city; anything else gives an empty array.
        if (string.IsNullOrEmpty(code) || (code.Length != 2 && code.Length != 5))
            return new RegionInfo[0];

        for (int n = 0; n < code.Length; n++)
        {
            if (char.IsNumber(code[n]) == false)
                return new RegionInfo[0];
        }

        InitializeData();

        // The first two digits select the prefecture; for 13101 the prefecture is 13, and only
        // city 13101 is kept.
        var pref = FindRegionByCode(code.Substring(0, 2));
        if (pref == null)
            return new RegionInfo[0];

        var cs = new List<RegionInfo>();
        var pname = pref.Name;
        var pkana = pref.Kana;

        foreach (var nd in this.GetCitiesOfPrefecture(pref.Code))
        {
            // not specified
            if (code.Length == 2)
            {
                // Each result joins the prefecture name and kana in front of the city's own and
                // keeps the city's code, unlike GetCitiesOfPrefecture, which returns bare city
                // names.
                cs.Add(new RegionInfo(nd.Code, pname + nd.Name, pkana + nd.Kana));
                continue;
            }
            if (nd.Code != code)
                continue;

            cs.Add(new RegionInfo(nd.Code, pname + nd.Name, pkana + nd.Kana));
            break;
        }
        return cs;
    }

    /// <summary>
    /// Gets all prefectures.
    /// </summary>
    /// <returns>all prefectures</returns>
    public IEnumerable<RegionInfo> GetPrefectures()
    {
        // Returns the shared static array itself, so every caller receives the same RegionInfo
        // objects.
        InitializeData();
        return this.Prefectures;
    }

    /// <summary>
    /// Gets cities by the specified 2-byte prefecture code.
    /// </summary>
    /// <param name="code">2-byte code</param>
    /// <returns>cities</returns>
    public IEnumerable<RegionInfo> GetCitiesOfPrefecture(string code)
    {
        if (string.IsNullOrEmpty(code) || code.Length != 2)
            return new RegionInfo[0];

        for (int n = 0; n < code.Length; n++)
        {
            if (char.IsNumber(code[n]) == false)
                return new RegionInfo[0];
        }

        InitializeData();

        int[] indexes = this.Indexes;
        string[] entries = this.Data;
        int listStartIndex = 0;
        int listEndIndex = entries.Length;
        bool isFound = false;

        // Takes the first block whose first row starts with the code and reads rows up to the next
        // block's start. Example: with offsets 0, 120 and 300 and a match at 120, rows 120 to 299
        // are read; a match at the last offset reads to the end of data.
        for (int n = 0; n < indexes.Length; n++)
        {
            int indexOfEntry = indexes[n];

            if (entries[indexOfEntry].StartsWith(code))
            {
                listStartIndex = indexOfEntry;

                if (n + 1 < indexes.Length)
                    listEndIndex = indexes[n + 1];

                isFound = true;

                break;
            }
        }

        // A code with no block yields an empty array rather than a scan of all rows.
        if (isFound == false)
            return new RegionInfo[0];

        // A city appears in one row per postal code, so the dictionary keeps only the first row
        // for each column-0 city code, taking the name from column 7 and the kana from column 4.
        var tmp = new Dictionary<string, RegionInfo>();

        for (int n = listStartIndex; n < listEndIndex; n++)
        {
            var fields = entries[n].Split(',');
            var cityCode = fields[0];

            if (tmp.ContainsKey(cityCode) == false)
            {
                tmp.Add(cityCode, new RegionInfo(cityCode, fields[7], fields[4]));
            }
        }

        var ret = new RegionInfo[tmp.Count];
        tmp.Values.CopyTo(ret, 0);

        return ret;
    }

    /// <summary>
    /// Gets towns by the specified 5-byte city code.
    /// </summary>
    /// <param name="code">5-byte city code</param>
    /// <returns>towns</returns>
    public IEnumerable<RegionInfo> GetTownsOfCity(string code)
    {
        if (string.IsNullOrEmpty(code) || code.Length != 5)
            return new RegionInfo[0];

        for (int n = 0; n < code.Length; n++)
        {
            if (char.IsNumber(code[n]) == false)
                return new RegionInfo[0];
        }

        InitializeData();

        int[] indexes = this.Indexes;
        string[] entries = this.Data;
        int listStartIndex = 0;
        int listEndIndex = entries.Length;

        // Narrows the scan to the prefecture block from the first two digits; with no matching
        // block the range stays the whole data.
        for (int n = 0; n < indexes.Length; n++)
        {
            int indexOfEntry = indexes[n];

            if (entries[indexOfEntry].StartsWith(code.Substring(0, 2)))
            {
                listStartIndex = indexOfEntry;

                if (n + 1 < indexes.Length)
                    listEndIndex = indexes[n + 1];

                break;
            }
        }

        // A city's rows are contiguous, so the scan stops at the first non-matching row after they
        // begin.
        bool isInCity = false;

        var towns = new Dictionary<string, RegionInfo>();

        // expTown matches a name that ends in a full-width parenthesised floor note, either
        // full-width digits followed by 階 or the fixed text 地階・階層不明, and expTownKana matches the
        // half-width kana form. expAreaName matches a base name without parentheses or ～ followed
        // by one parenthesised description.
        Regex expTown = new Regex(@"^(?<Contents>.+)(?<Description>（(?(地階・階層不明)地階・階層不明|[０-９]+階)）)$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expTownKana = new Regex(@"^(?<Contents>.+)(?<Description>\((?(ﾁｶｲ･ｶｲｿｳﾌﾒｲ)ﾁｶｲ･ｶｲｿｳﾌﾒｲ|[0-9]+ｶｲ)\))$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaName = new Regex(@"^(?<Contents>[^（）～]+)（(?<Description>[^（）]+)）$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaNameKana = new Regex(@"^(?<Contents>.+)\((?<Description>[^\(\)]+)\)$", RegexOptions.Compiled | RegexOptions.Singleline);
        // Name and kana of the last town added, used to fold successive floor rows of one building
        // into the first.
        string townPrev = string.Empty;
        string townKanaPrev = string.Empty;

        for (int n = listStartIndex; n < listEndIndex; n++)
        {
            if (!entries[n].StartsWith(code))
            {
                if (isInCity)
                    break;
                continue;
            }

            isInCity = true;

            var fields = entries[n].Split(',');

            var town = fields[8];
            var townKana = fields[5];
            bool isHierarchy = false;

            Match m = null;

            // Floor rows lose their floor note, and when the result begins with the previous
            // town's name, that previous name and kana are reused. Example: after town X is
            // stored, a row X（１階） becomes X again and merges with it.
            if (expTown.IsMatch(town))
            {
                m = expTown.Match(town);
                if (m.Success)
                    town = m.Groups["Contents"].Value;
                m = expTownKana.Match(townKana);
                if (m.Success)
                    townKana = m.Groups["Contents"].Value;

                if (town.StartsWith(townPrev))
                {
                    town = townPrev;
                    townKana = townKanaPrev;
                }

                isHierarchy = true;
            }
            else if (expAreaName.IsMatch(town))
            {
                m = expAreaName.Match(town);
                if (m.Success)
                    town = m.Groups["Contents"].Value;
                m = expAreaNameKana.Match(townKana);
                if (m.Success)
                    townKana = m.Groups["Contents"].Value;

                isHierarchy = true;
            }

            if (towns.ContainsKey(town) == false)
            {
                townPrev = town;
                townKanaPrev = townKana;

                // A parent is stored with an empty code, which GetChildren, MatchTown and
                // FindAddresses read as having sub-areas; a plain town keeps its column-2 postal
                // code.
                if (isHierarchy)
                    towns.Add(town, new RegionInfo(string.Empty, town, townKana));
                else
                    towns.Add(town, new RegionInfo(fields[2], town, townKana));
            }
            else
            {
                // For a repeated name, a plain row that follows a coded entry is added under the
                // name plus its postal code, so both codes survive; otherwise the stored entry
                // loses its code and becomes a parent. Example: plain Y with code A, then plain Y
                // with code B, gives keys Y and Y+B; a later Y（…） row clears the code of Y.
                string regionCode = towns[town].regionCode;
                if (isHierarchy == false && string.IsNullOrEmpty(regionCode) == false)
                {
                    towns.Add(town + fields[2], new RegionInfo(fields[2], town, townKana));
                    continue;
                }

                towns[town].regionCode = string.Empty;
            }
        }

        var ret = new RegionInfo[towns.Count];
        towns.Values.CopyTo(ret, 0);

        return ret;
    }

    /// <summary>
    /// Get the sub-areas of the specified town in the specified city.
    /// </summary>
    /// <param name="cityCode">5-byte city code</param>
    /// <param name="wordInTown">town name</param>
    /// <returns>sub-areas</returns>
    public IEnumerable<RegionInfo> GetTownsByCityName(string cityCode, string wordInTown)
    {
        // Returns the sub-areas under one parent town of a city. wordInTown must equal the base
        // name left after a floor note or a parenthesised description is removed from a row.
        if (string.IsNullOrEmpty(cityCode) || cityCode.Length != 5 || string.IsNullOrEmpty(wordInTown))
            return new RegionInfo[0];

        for (int n = 0; n < cityCode.Length; n++)
        {
            if (char.IsNumber(cityCode[n]) == false)
                return new RegionInfo[0];
        }

        InitializeData();

        int[] indexes = this.Indexes;
        string[] entries = this.Data;
        int listStartIndex = 0;
        int listEndIndex = entries.Length;

        for (int n = 0; n < indexes.Length; n++)
        {
            int indexOfEntry = indexes[n];

            if (entries[indexOfEntry].StartsWith(cityCode.Substring(0, 2)))
            {
                listStartIndex = indexOfEntry;

                if (++n < indexes.Length)
                    listEndIndex = indexes[n];
            }
        }

        bool isInCity = false;

        Regex expTown = new Regex(@"^(?<Contents>.+)(?<Description>（(?(地階・階層不明)地階・階層不明|[０-９]+階)）)$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expTownKana = new Regex(@"^(?<Contents>.+)(?<Description>\((?(ﾁｶｲ･ｶｲｿｳﾌﾒｲ)ﾁｶｲ･ｶｲｿｳﾌﾒｲ|[0-9]+ｶｲ)\))$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaName = new Regex(@"^(?<Contents>[^（）～]+)（(?<Description>[^（）]+)）$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaNameKana = new Regex(@"^(?<Contents>.+)\((?<Description>[^\(\)]+)\)$", RegexOptions.Compiled | RegexOptions.Singleline);
        // Base name and kana of the previous row, so a floor row can be tied to the building named
        // before it.
        string areaPrev = string.Empty;
        string areaKanaPrev = string.Empty;

        var list = new List<RegionInfo>();

        for (int n = listStartIndex; n < listEndIndex; n++)
        {
            if (!entries[n].StartsWith(cityCode))
            {
                if (isInCity)
                    break;
                continue;
            }

            isInCity = true;

            var fields = entries[n].Split(',');

            var area = fields[8];
            var areaKana = fields[5];
            var supplement = string.Empty;
            var supplementKana = string.Empty;

            Match m = null;

            // A floor row whose base starts with the previous base keeps that base and puts the
            // rest of the raw name, floor note included, into supplement. The kana is cut at the
            // length of the previous base kana.
            if (expTown.IsMatch(area))
            {
                m = expTown.Match(area);
                if (m.Success)
                    area = m.Groups["Contents"].Value;
                m = expTownKana.Match(areaKana);
                if (m.Success)
                    areaKana = m.Groups["Contents"].Value;
                if (area.StartsWith(areaPrev))
                {
                    area = areaPrev;
                    areaKana = areaKanaPrev;
                    supplement = fields[8].Substring(area.Length);
                    supplementKana = fields[5].Substring(areaKana.Length);
                }
            }
            else if (expAreaName.IsMatch(area))
            {
                m = expAreaName.Match(area);
                if (m.Success)
                {
                    area = m.Groups["Contents"].Value;
                    supplement = m.Groups["Description"].Value;
                }
                m = expAreaNameKana.Match(areaKana);
                if (m.Success)
                {
                    areaKana = m.Groups["Contents"].Value;
                    supplementKana = m.Groups["Description"].Value;
                }
            }

            // Updated for every row of the city, unlike GetTownsOfCity, which updates its previous
            // name only when a new name is added.
            areaPrev = area;
            areaKanaPrev = areaKana;

            // Each matching row contributes entries with its postal code. A supplement that
            // matches the floor pattern gives one entry, any other supplement gives the items
            // GetValues expands it into, and no supplement gives one entry with an empty name.
            if (wordInTown == area)
            {
                if (string.IsNullOrEmpty(supplement) == false)
                {
                    if (expTown.IsMatch(supplement))
                    {
                        list.Add(new RegionInfo(fields[2], supplement, supplementKana));
                    }
                    else
                    {
                        // Example: the description １～３丁目 with kana 1-3 is claimed by RangeExpander
                        // and gives three entries, １丁目, ２丁目 and ３丁目, with kana 1, 2 and 3.
                        GetValues(supplement, supplementKana, out var areas, out var areasKana);
                        for (int i = 0; i < areas.Length; i++)
                        {
                            list.Add(new RegionInfo(fields[2], areas[i], areasKana[i]));
                        }
                    }
                }
                else
                {
                    list.Add(new RegionInfo(fields[2], string.Empty, string.Empty));
                }
            }
        }

        // When every entry has an empty name, the town has no real sub-areas, and an empty array
        // is returned instead of blank children.
        bool allEmpty = true;
        foreach (var r in list)
        {
            if (string.IsNullOrEmpty(r.Name) == false)
            {
                allEmpty = false;
                break;
            }
        }

        if (allEmpty)
            return new RegionInfo[0];

        return list;
    }

    /// <summary>
    /// Gets addresses by the specified 7-byte or 3-byte postal code.
    /// </summary>
    /// <param name="code">7-byte or 3-byte code</param>
    /// <returns>addresses</returns>
    public IEnumerable<AddressInfo> SearchByPostalCode(string code)
    {
        // Plain lookup: parenthesised descriptions stay inside the town name instead of being
        // split into areas.
        return this.SearchByPostalCodeCore(code, false);
    }

    /// <summary>
    /// Gets addresses by the specified 7-byte or 3-byte postal code.
    /// </summary>
    /// <param name="code">7-byte or 3-byte code</param>
    /// <returns>addresses</returns>
    public IEnumerable<AddressInfo> SearchByPostalCodeCore(string code, bool isBolckConverActive)
    {
        // Accepts a full seven-digit code or a three-digit prefix; the prefix form returns every
        // row whose postal code starts with it.
        if (string.IsNullOrEmpty(code) || (code.Length != 7 && code.Length != 3))
            return new AddressInfo[0];

        for (int n = 0; n < code.Length; n++)
        {
            if (char.IsNumber(code[n]) == false)
                return new AddressInfo[0];
        }

        InitializeData();

        bool isPartialCode = false;
        if (code.Length == 3)
            isPartialCode = true;

        var list = new List<AddressInfo>();

        string[] entries = this.Data;
        int[] indexes = this.Indexes;

        // The floor patterns are the same as elsewhere, but here the area description may itself
        // contain parentheses. The base part still cannot, so the name splits at the first opening
        // parenthesis.
        Regex expTown = new Regex(@"^(?<Contents>.+)(?<Description>（(?(地階・階層不明)地階・階層不明|[０-９]+階)）)$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expTownKana = new Regex(@"^(?<Contents>.+)(?<Description>\((?(ﾁｶｲ･ｶｲｿｳﾌﾒｲ)ﾁｶｲ･ｶｲｿｳﾌﾒｲ|[0-9]+ｶｲ)\))$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaName = new Regex(@"^(?<Contents>[^（）～]+)（(?<Description>.+)）$", RegexOptions.Compiled | RegexOptions.Singleline);
        Regex expAreaNameKana = new Regex(@"^(?<Contents>[^\(\)]+)\((?<Description>.+)\)$", RegexOptions.Compiled | RegexOptions.Singleline);

        List<int> blocks = null;

        // The first three digits key the postal index; 1000001 and 100 both look up key 100.
        string key = code.Substring(0, 3);

        if (this.TownIndexees.ContainsKey(key))
        {
            blocks = this.TownIndexees[key];
        }
        else
        {
            // Without an index entry, every block number is listed, so all rows are scanned.
            blocks = new List<int>();

            for (int n = 0; n < indexes.Length; n++)
            {
                blocks.Add(n);
            }
        }

        for (int x = 0; x < blocks.Count; x++)
        {
            bool isFound = false;

            var block = blocks[x];
            var indexOfEntry = indexes[block];
            var endIndex = entries.Length;
            // block is advanced only to read the next block's start; rows from indexes[block] up
            // to that start, or to the end of data, are scanned.
            if ((block = block + 1) < indexes.Length)
            {
                endIndex = indexes[block];
            }

            for (int y = indexOfEntry; y < endIndex; y++)
            {
                var fields = entries[y].Split(',');
                // Because of StartsWith, a three-digit prefix matches many rows, while a
                // seven-digit code matches only equal codes.
                if (fields[2].StartsWith(code) == false)
                    continue;

                var town = fields[8];
                var townKana = fields[5];
                var area = string.Empty;
                var areaKana = string.Empty;

                if (expTown.IsMatch(town))
                {
                    var m = expTown.Match(town);
                    if (m.Success)
                        town = m.Groups["Contents"].Value;
                    m = expTownKana.Match(townKana);
                    if (m.Success)
                        townKana = m.Groups["Contents"].Value;

                    // Walks back to the nearest row without a floor note and takes its name, with
                    // any parenthesised description stripped, as the town. The area is the rest of
                    // this row's raw name and kana, cut at that length, so the raw name is
                    // expected to begin with that base name.
                    for (int z = y - 1; z >= 0; z--)
                    {
                        var prevFields = entries[z].Split(',');

                        var prevArea = prevFields[8];
                        var prevAreaKana = prevFields[5];

                        if (expTown.IsMatch(prevArea))
                            continue;

                        if (expAreaName.IsMatch(prevArea))
                        {
                            var pm = expAreaName.Match(prevArea);
                            if (pm.Success)
                                prevArea = pm.Groups["Contents"].Value;

                            pm = expAreaNameKana.Match(prevAreaKana);
                            if (pm.Success)
                                prevAreaKana = pm.Groups["Contents"].Value;
                        }

                        town = prevArea;
                        townKana = prevAreaKana;

                        break;
                    }

                    area = fields[8].Substring(town.Length);
                    areaKana = fields[5].Substring(townKana.Length);

                    list.Add(new AddressInfo(
                        fields[6],
                        fields[3],
                        fields[7],
                        fields[4],
                        town,
                        townKana,
                        area,
                        areaKana,
                        fields[2],
                        fields[0]
                    ));
                }
                else if (expAreaName.IsMatch(town) && isBolckConverActive)
                {
                    var m1 = expAreaName.Match(town);
                    if (m1.Success)
                    {
                        town = m1.Groups["Contents"].Value;
                        area = m1.Groups["Description"].Value;
                    }

                    var m2 = expAreaNameKana.Match(townKana);
                    if (m2.Success)
                    {
                        townKana = m2.Groups["Contents"].Value;
                        areaKana = m2.Groups["Description"].Value;
                    }

                    GetValues(area, areaKana, out var areas, out var areaKanas);

                    for (int z = 0; z < areas.Length; z++)
                    {
                        list.Add(new AddressInfo(
                        fields[6],
                        fields[3],
                        fields[7],
                        fields[4],
                        town,
                        townKana,
                        areas[z],
                        areaKanas[z],
                        fields[2],
                        fields[0]));
                    }
                }
                else
                {
                    // Plain rows, and parenthesised rows when splitting is off, keep the full name
                    // as the town and leave the area empty.
                    list.Add(new AddressInfo(
                        fields[6],
                        fields[3],
                        fields[7],
                        fields[4],
                        town,
                        townKana,
                        string.Empty,
                        string.Empty,
                        fields[2],
                        fields[0]));
                }

                // With a full code, a row whose column 12 holds "0" ends the whole search once it
                // is added, skipping the remaining rows and blocks; a three-digit prefix never
                // stops early.
                if (fields[12] == "0" && isPartialCode == false)
                {
                    isFound = true;
                    break;
                }
            }

            if (isFound)
            {
                break;
            }
        }

        return list;
    }

    /// <summary>
    /// Gets addresses converted from the specified address.
    /// </summary>
    /// <param name="pref"></param>
    /// <param name="city"></param>
    /// <param name="town"></param>
    /// <returns>addresses</returns>
    public IEnumerable<AddressInfo> SearchByAddressNames(string pref, string city, string town)
    {
        // Prefecture and city must equal stored names under current-culture comparison after
        // leading ASCII and ideographic spaces are removed. The town is matched as a prefix after
        // a leading 大字, 小字 or 字 is dropped.
        InitializeData();

        RegionInfo prefecture = null;

        pref = TrimLeadingSpaces(pref);
        city = TrimLeadingSpaces(city);
        town = string.IsNullOrEmpty(town) ? town : StripOazaPrefix(town);

        RegionInfo[] prefdata = this.Prefectures;

        for (int n = 0; n < prefdata.Length; n++)
        {
            if (string.Compare(prefdata[n].Name, pref, StringComparison.CurrentCulture) != 0)
                continue;

            prefecture = prefdata[n];
            break;
        }

        if (prefecture is null)
            return new AddressInfo[0];

        RegionInfo c = null;

        // Cities from GetCitiesOfPrefecture carry the bare column-7 names, not the
        // prefecture-prefixed names that FindRegionsByCode builds.
        var cityEnum = this.GetCitiesOfPrefecture(prefecture.Code);

        foreach (RegionInfo cd in cityEnum)
        {
            if (string.Compare(cd.Name, city, StringComparison.CurrentCulture) != 0)
                continue;

            c = cd;
            break;
        }

        if (c is null)
            return new AddressInfo[0];

        var al = new List<AddressInfo>();

        var townEnum = GetTownsOfCity(c.Code);

        // An empty town returns every address of the city. Otherwise each town whose name starts
        // with the given text contributes, and parents expand into their sub-areas through
        // GetChildren.
        if (string.IsNullOrEmpty(town))
        {
            foreach (var d in townEnum)
            {
                al.AddRange(GetChildren(prefecture, c, d));
            }
        }
        else
        {
            foreach (var d in townEnum)
            {
                if (d.Name.StartsWith(town, StringComparison.CurrentCulture) == false)
                    continue;
                al.AddRange(GetChildren(prefecture, c, d));
            }
        }

        return al;
    }

    /// <summary>
    /// Gets addresses by the specified prefecture name and the rest of the address.
    /// </summary>
    public IEnumerable<AddressInfo> SearchByPrefectureAndTown(string pref, string rest)
    {
        // The prefecture must match exactly; FindAddresses resolves the rest of the text, which
        // may be a partial city or town name.
        InitializeData();

        pref = TrimLeadingSpaces(pref);
        rest = TrimLeadingSpaces(rest);

        RegionInfo prefecture = null;

        RegionInfo[] prefdata = this.Prefectures;

        for (int n = 0; n < prefdata.Length; n++)
        {
            if (string.Compare(prefdata[n].Name, pref, StringComparison.CurrentCulture) != 0)
                continue;

            prefecture = prefdata[n];
            break;
        }

        if (prefecture is null)
            return new AddressInfo[0];

        return this.FindAddresses(prefecture, rest);
    }

    /// <summary>
    /// Gets addresses by the specified full address text.
    /// </summary>
    public IEnumerable<AddressInfo> SearchByFullAddress(string address)
    {
        // The prefecture is found as a prefix of the text, with the first in Prefectures order
        // winning, and the remainder goes to FindAddresses.
        InitializeData();

        address = TrimLeadingSpaces(address);

        RegionInfo prefecture = null;

        RegionInfo[] prefdata = this.Prefectures;

        for (int n = 0; n < prefdata.Length; n++)
        {
            if (address.StartsWith(prefdata[n].Name) == false)
                continue;

            prefecture = prefdata[n];
            break;
        }

        if (prefecture is null)
            return new AddressInfo[0];

        var addresses = this.FindAddresses(prefecture, address.Substring(prefecture.Name.Length));

        // Only the first element is pulled to test emptiness; FindAddresses returns a list, so the
        // same sequence can still be returned afterwards.
        bool hasAny = false;
        using (var e = addresses.GetEnumerator())
        {
            hasAny = e.MoveNext();
        }

        if (hasAny)
            return addresses;

        // When no candidates result, MatchCity tries for the single best city and town match; its
        // consumed count is not used here.
        int consumed = 0;
        var info = this.MatchCity(prefecture, address.Substring(prefecture.Name.Length), out consumed);
        if (info != null)
            return new AddressInfo[] { info };

        return new AddressInfo[0];
    }

    /// <summary>
    /// Gets the address that the beginning of the specified text matches.
    /// </summary>
    public AddressInfo MatchAddressPrefix(string address, out int consumed)
    {
        // consumed counts characters of the original text: leading spaces, then the prefecture
        // name, then whatever MatchCity reports. Example: two leading spaces and a three-character
        // prefecture give 5 before the city part. With no prefecture, null is returned and
        // consumed holds only the spaces.
        consumed = 0;

        int length = address.Length;
        address = TrimLeadingSpaces(address);
        consumed += length - address.Length;

        RegionInfo prefecture = null;

        // Reads Prefectures directly, so data is loaded only if nothing has been loaded yet; the
        // file's write time is not rechecked here.
        RegionInfo[] prefdata = this.Prefectures;

        for (int n = 0; n < prefdata.Length; n++)
        {
            if (address.StartsWith(prefdata[n].Name) == false)
                continue;

            prefecture = prefdata[n];
            break;
        }

        if (prefecture is null)
            return null;

        consumed += prefecture.Name.Length;

        int cityLength = 0;
        // A null result can still come with a nonzero consumed count, because MatchCity adds the
        // city's length even when no town match follows.
        AddressInfo info = this.MatchCity(prefecture, address.Substring(prefecture.Name.Length), out cityLength);
        consumed += cityLength;

        return info;
    }

    /// <summary>
    /// Gets the part of the text that follows the longest matched address.
    /// </summary>
    public string GetUnmatchedSuffix(string text, List<AddressInfo> addresses)
    {
        // Each address's prefecture, city and town are matched in turn, after leading spaces are
        // stripped or, for the town, a leading 大字, 小字 or 字 is dropped; stripped characters count
        // toward the length. Once an earlier part has matched, a failing later part drops that
        // address. The longest total wins, and the text after it is returned, or the whole text
        // when nothing matched.
        int maxLength = 0;

        foreach (AddressInfo address in addresses)
        {
            string rest = text;
            bool isMatched = false;
            int matchLength = 0;
            int totalLength = 0;

            int length = rest.Length;
            int trimmed = 0;
            rest = TrimLeadingSpaces(rest);
            trimmed = length - rest.Length;

            // The prefecture is optional, so text may begin directly with the city.
            if (AddressSearch.TryMatch(rest, address.Prefecture, out matchLength))
            {
                rest = rest.Substring(matchLength);
                isMatched = true;
                totalLength += matchLength + trimmed;
            }

            length = rest.Length;
            rest = TrimLeadingSpaces(rest);
            trimmed = length - rest.Length;

            if (AddressSearch.TryMatch(rest, address.City, out matchLength))
            {
                rest = rest.Substring(matchLength);
                isMatched = true;
                totalLength += matchLength + trimmed;
            }
            else if (isMatched)
            {
                continue;
            }

            length = rest.Length;
            rest = StripOazaPrefix(rest);
            trimmed = length - rest.Length;

            if (AddressSearch.TryMatch(rest, address.Town, out matchLength))
            {
                rest = rest.Substring(matchLength);
                isMatched = true;
                totalLength += matchLength + trimmed;
            }
            else if (isMatched)
            {
                continue;
            }

            // Example: a 3-character prefecture, one space and a 4-character city, then a
            // 1-character prefix and a 2-character town give 3 + 5 + 3 = 11, so text.Substring(11)
            // is returned unless another address reaches further.
            if (maxLength < totalLength)
                maxLength = totalLength;
        }

        return text.Substring(maxLength);
    }

    #endregion

    #region private
    /// <summary>
    /// Strips spaces, then takes the first city in GetCitiesOfPrefecture order for which
    /// AddressSearch.TryMatch succeeds and hands the text after matchLength to MatchTown; no longer
    /// city is sought after that first hit.
    /// </summary>
    private AddressInfo MatchCity(RegionInfo pref, string text, out int consumed)
    {
        consumed = 0;

        int length = text.Length;
        text = TrimLeadingSpaces(text);
        consumed += length - text.Length;

        IEnumerable<RegionInfo> cities = this.GetCitiesOfPrefecture(pref.Code);

        // An empty remainder returns null, with consumed holding only the stripped spaces.
        if (string.IsNullOrEmpty(text))
            return null;

        foreach (var city in cities)
        {
            string name = city.Name;

            // City names longer than the remaining text are skipped before TryMatch is tried.
            if (text.Length < name.Length)
                continue;

            int matchLength = 0;

            if (AddressSearch.TryMatch(text, name, out matchLength))
            {
                consumed += matchLength;

                int townLength = 0;
                AddressInfo info = this.MatchTown(pref, city, text.Substring(matchLength), out townLength);
                consumed += townLength;

                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Drops a leading 大字, 小字 or 字, counted in consumed, and tries every town of the city. The best
    /// candidate has the greatest town length plus matched sub-area length, and ties keep the
    /// earlier town. consumed gains only the chosen town's length, not the sub-area's.
    /// </summary>
    private AddressInfo MatchTown(RegionInfo pref, RegionInfo city, string text, out int consumed)
    {
        consumed = 0;

        if (string.IsNullOrEmpty(text))
            return null;

        IEnumerable<RegionInfo> towns = this.GetTownsOfCity(city.Code);

        int bestTownLength = 0;
        int bestLength = 0;
        AddressInfo best = null;

        int length = text.Length;
        text = StripOazaPrefix(text);
        consumed += length - text.Length;

        foreach (var town in towns)
        {
            string name = town.Name;

            if (text.Length < name.Length)
                continue;

            int matchLength = 0;

            if (AddressSearch.TryMatch(text, name, out matchLength) == false)
                continue;

            int townLength = matchLength;
            int subLength = 0;
            AddressInfo info = null;

            // A coded town is a complete address with an empty area; a parent town needs
            // MatchSubTown, and a null from it drops that candidate.
            if (string.IsNullOrEmpty(town.Code) == false)
            {
                info = new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, town.Name, town.Kana, string.Empty, string.Empty, town.Code, city.Code);
            }
            else
            {
                info = this.MatchSubTown(pref, city, town, text.Substring(matchLength));

                // The catch-all sub-areas 次のビルを除く and その他 add no length, so a real sub-area match
                // under another town outranks them.
                if (info != null && info.Area != "次のビルを除く" && info.Area != "その他")
                    subLength = info.Area.Length;
            }

            if (info != null && bestLength < townLength + subLength)
            {
                bestTownLength = townLength;
                bestLength = townLength + subLength;
                best = info;
            }
        }

        consumed += bestTownLength;

        return best;
    }

    /// <summary>
    /// Picks the longest sub-area name that the composite matcher accepts against the text after a
    /// leading 小字 or 字. With none, it falls back to a catch-all or unnamed sub-area, or else
    /// returns null.
    /// </summary>
    private AddressInfo MatchSubTown(RegionInfo pref, RegionInfo city, RegionInfo town, string text)
    {
        if (string.IsNullOrEmpty(text))
            return null;

        IEnumerable<RegionInfo> subTowns = GetTownsByCityName(city.Code, town.Name);
        IAddressMatcher addressMatcher = Matcher;
        RegionInfo fallback = null;
        text = StripKoazaPrefix(text);
        int bestLength = 0;
        AddressInfo best = null;

        foreach (var subTown in subTowns)
        {
            string name = subTown.Name;

            // An empty name always replaces the fallback, while 次のビルを除く or その他 is taken only when
            // no fallback exists yet.
            if ((fallback == null && (string.Compare(name, "次のビルを除く") == 0 || string.Compare(name, "その他") == 0))
                || string.IsNullOrEmpty(name))
            {
                fallback = subTown;
            }

            if (text.Length >= name.Length && addressMatcher.Matches(text, name))
            {
                var info = new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, town.Name, town.Kana, subTown.Name, subTown.Kana, subTown.Code, city.Code);

                // Only a strictly greater length replaces the best, so among equal lengths the
                // first sub-area wins.
                if (bestLength < name.Length)
                {
                    bestLength = name.Length;
                    best = info;
                }
            }
        }

        if (best != null)
            return best;

        if (fallback != null)
            return new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, town.Name, town.Kana, fallback.Name, fallback.Kana, fallback.Code, city.Code);

        return null;
    }

    /// <summary>
    /// Removes leading ASCII and ideographic (U+3000) spaces only; trailing spaces stay.
    /// </summary>
    internal static string TrimLeadingSpaces(string s)
    {
        return s.TrimStart(' ', '\u3000');
    }

    internal static string StripOazaPrefix(string s)
    {
        s = s.TrimStart(' ', '\u3000');
        if (s.StartsWith("大字", StringComparison.CurrentCulture) ||
            s.StartsWith("小字", StringComparison.CurrentCulture))
        {
            s = s.Substring(2);
        }
        else if (s.StartsWith("字", StringComparison.CurrentCulture))
        {
            s = s.Substring(1);
        }

        return s;
    }

    /// <summary>
    /// Works like StripOazaPrefix but leaves a leading 大字 in place.
    /// </summary>
    internal static string StripKoazaPrefix(string s)
    {
        s = s.TrimStart(' ', '\u3000');
        if (s.StartsWith("小字", StringComparison.CurrentCulture))
        {
            s = s.Substring(2);
        }
        else if (s.StartsWith("字", StringComparison.CurrentCulture))
        {
            s = s.Substring(1);
        }

        return s;
    }

    /// <summary>
    /// Double-checked creation: the unlocked null test skips the lock after the first build, and
    /// the test inside the lock keeps two threads from both creating a matcher.
    /// </summary>
    private static IAddressMatcher Matcher
    {
        get
        {
            if (matcher == null)
            {
                lock (matcherLock)
                {
                    if (matcher == null)
                        matcher = CreateMatcher();
                }
            }

            return matcher;
        }
    }

    /// <summary>
    /// CompositeMatcher stops at the first matcher returning true. Exact comparison is tried first,
    /// then the two kanji-numeral rewrites, then the four range matchers for full-width, ASCII,
    /// kanji-number and kanji-digit block numbers.
    /// </summary>
    private static IAddressMatcher CreateMatcher()
    {
        return new CompositeMatcher(new List<IAddressMatcher> {
            new ExactMatcher(),
            new KanjiNumberMatcher(),
            new KanjiDigitMatcher(),
            new FullWidthBlockMatcher(),
            new ArabicBlockMatcher(),
            new KanjiNumberBlockMatcher(),
            new KanjiDigitBlockMatcher(),
            });
    }

    /// <summary>
    /// Uses the same double-checked pattern as Matcher. The list order is the precedence GetValues
    /// uses: sub-number ranges and plain ranges come before the list forms, and IdentityExpander,
    /// which always succeeds, comes last.
    /// </summary>
    private static List<IAddressExpander> Expanders
    {
        get
        {
            if (expanders == null)
            {
                lock (expandersLock)
                {
                    if (expanders == null)
                    {
                        expanders = new List<IAddressExpander>();
                        expanders.Add(new SubNumberRangeExpander());
                        expanders.Add(new RangeExpander());
                        expanders.Add(new CommaListExpander());
                        expanders.Add(new NumberListExpander());
                        expanders.Add(new MixedRangeExpander());
                        expanders.Add(new ListExpander());
                        expanders.Add(new IdentityExpander());
                    }
                }
            }

            return expanders;
        }
    }

    /// <summary>
    /// Takes the first expander, in order, that reports success. Any array still null afterwards is
    /// replaced by a one-element array holding the input, so callers never receive null.
    /// </summary>
    private static void GetValues(string town, string townKana, out string[] towns, out string[] townKanas)
    {
        List<IAddressExpander> list = Expanders;

        towns = null;
        townKanas = null;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Expand(town, townKana, out towns, out townKanas))
                break;
        }

        if (towns == null)
            towns = new string[] { town };

        if (townKanas == null)
            townKanas = new string[] { townKana };
    }

    /// <summary>
    /// An empty rest returns every address of every city. When the rest is no longer than a city
    /// name, it is tested as a pattern against that name, and a hit adds all of the city's
    /// addresses. A longer rest is tested against the city name, and the remainder is then resolved
    /// against the towns in the same two ways, and for parent towns once more against their
    /// sub-areas.
    /// </summary>
    private IEnumerable<AddressInfo> FindAddresses(RegionInfo pref, string rest)
    {
        rest = TrimLeadingSpaces(rest);

        IEnumerable<RegionInfo> cities = this.GetCitiesOfPrefecture(pref.Code);

        var list = new List<AddressInfo>();

        if (string.IsNullOrEmpty(rest))
        {
            foreach (var city in cities)
            {
                list.AddRange(this.GetAddressesOfCity(pref, city));
            }

            return list;
        }

        foreach (var city in cities)
        {
            string cityName = city.Name;

            if (rest.Length <= cityName.Length)
            {
                if (AddressSearch.IsMatch(cityName, rest))
                    list.AddRange(this.GetAddressesOfCity(pref, city));
                continue;
            }

            if (AddressSearch.IsMatch(rest, cityName) == false)
                continue;

            IEnumerable<RegionInfo> towns = this.GetTownsOfCity(city.Code);
            // After the city name is cut off by length, the town part drops a leading 大字, 小字 or 字.
            string townPart = StripOazaPrefix(rest.Substring(cityName.Length));

            foreach (var town in towns)
            {
                string townName = town.Name;

                if (townPart.Length <= townName.Length)
                {
                    if (AddressSearch.IsMatch(townName, townPart))
                        list.AddRange(this.GetChildren(pref, city, town));
                    continue;
                }

                // Only parent towns are searched further when the text runs past the town name;
                // for a coded town, such longer text adds nothing.
                if (string.IsNullOrEmpty(town.Code) && AddressSearch.IsMatch(townPart, townName))
                {
                    IEnumerable<RegionInfo> subTowns = GetTownsByCityName(city.Code, town.Name);
                    string subPart = StripKoazaPrefix(townPart.Substring(townName.Length));

                    foreach (var subTown in subTowns)
                    {
                        string subName = subTown.Name;

                        // A sub-area is added only if its name is at least as long as the
                        // remaining text and matches it, with the remainder used as the pattern.
                        if (subPart.Length <= subName.Length && AddressSearch.IsMatch(subName, subPart))
                        {
                            list.Add(new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, town.Name, town.Kana, subTown.Name, subTown.Kana, subTown.Code, city.Code));
                        }
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Covers every town of the city, with parents expanded into their sub-areas by GetChildren.
    /// </summary>
    private IEnumerable<AddressInfo> GetAddressesOfCity(RegionInfo pref, RegionInfo city)
    {
        var list = new List<AddressInfo>();
        foreach (var town in this.GetTownsOfCity(city.Code))
        {
            list.AddRange(this.GetChildren(pref, city, town));
        }
        return list;
    }

    /// <summary>
    /// A parent town yields one address per sub-area from GetTownsByCityName, each with the
    /// sub-area's postal code, and an empty sub-area list yields nothing. A coded town yields one
    /// address with an empty area.
    /// </summary>
    private IEnumerable<AddressInfo> GetChildren(RegionInfo pref, RegionInfo city, RegionInfo area)
    {
        var list = new List<AddressInfo>();
        if (string.IsNullOrEmpty(area.Code))
        {
            foreach (var t in GetTownsByCityName(city.Code, area.Name))
            {
                list.Add(new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, area.Name, area.Kana, t.Name, t.Kana, t.Code, city.Code));
            }
        }
        else
        {
            list.Add(new AddressInfo(pref.Name, pref.Kana, city.Name, city.Kana, area.Name, area.Kana, string.Empty, string.Empty, area.Code, city.Code));
        }
        return list;
    }
    #endregion

    #region dataload
    /// <summary>
    /// The unlocked comparison skips the lock while the write time is unchanged, and the repeat
    /// inside the lock stops a second thread from redoing a load that has just finished. When the
    /// file fails to load or reports the same version, only the time is recorded and the previous
    /// arrays stay.
    /// </summary>
    private static void InitializeData()
    {
        DateTime lastWriteTime = File.GetLastWriteTime(dataPath);
        if (lastWriteTime == dataFileLastWriteTime)
            return;

        lock (lockObject)
        {
            if (lastWriteTime == dataFileLastWriteTime)
                return;

            var dataFile = new AddressDataFile(dataPath);

            dataFile.Load();

            if (dataFile.IsLoaded == false || dataFile.FileVersion == dataFileVersion)
            {
                dataFileLastWriteTime = lastWriteTime;
                return;
            }

            dataFileVersion = dataFile.FileVersion;

            // Metadata is read only for a file that will replace the current data.
            dataFile.ReadMetadata();

            // The text is split into rows on CR and LF with empty entries dropped, so CRLF line
            // ends and blank lines leave no empty rows; the offset table's row numbers refer to
            // this array.
            data = dataFile.Comment.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            indexes = dataFile.OffsetTable;

            prefectures = dataFile.Regions;

            indexesMap = dataFile.NameIndex;

            // Recorded after the arrays are replaced, so an exception partway through leaves the
            // old time, and the next call tries again.
            dataFileLastWriteTime = lastWriteTime;
        }
    }
    #endregion

    #region matchers
    /// <summary>
    /// Returns true as soon as one inner matcher accepts; an empty list accepts nothing.
    /// </summary>
    private class CompositeMatcher : IAddressMatcher
    {
        private IEnumerable<IAddressMatcher> matchers;

        public CompositeMatcher(IEnumerable<IAddressMatcher> matchers)
        {
            this.matchers = matchers;
        }

        public bool Matches(string text, string pattern)
        {
            foreach (var m in this.matchers)
            {
                if (m.Matches(text, pattern))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Passes the text and pattern to AddressSearch.IsMatch unchanged.
    /// </summary>
    private class ExactMatcher : IAddressMatcher
    {
        public bool Matches(string text, string pattern)
        {
            return AddressSearch.IsMatch(text, pattern);
        }
    }

    /// <summary>
    /// Rewrites every run of kanji numerals in the text into the characters CharConverter.ai gives
    /// for the digits of its parsed value, then compares with IsMatch. A text without such a run is
    /// rejected at once.
    /// </summary>
    private class KanjiNumberMatcher : IAddressMatcher
    {
        private static readonly Regex KanjiNumberRegex = new Regex("[〇一二三四五六七八九十百千万億兆京]+", RegexOptions.Singleline);

        public bool Matches(string text, string pattern)
        {
            if (!KanjiNumberRegex.IsMatch(text))
                return false;

            int offset = 0;

            foreach (Match match in KanjiNumberRegex.Matches(text))
            {
                if (!match.Success)
                    continue;

                string digits = match.Value;

                long value = KanjiNumberParser.ParseKanjiNumber(digits);
                // Runs that the parser rejects with -1 are left as they are.
                if (value == -1L)
                    continue;

                digits = Convert.ToString(value, NumberFormatInfo.InvariantInfo);

                var sb = new StringBuilder();
                foreach (char ch in digits)
                {
                    sb.Append(CharConverter.ai(ch));
                }

                digits = sb.ToString();
                text = text.Remove(match.Index + offset, match.Length);
                text = text.Insert(match.Index + offset, digits);
                // Match positions refer to the unmodified text, so offset adds up how much earlier
                // replacements lengthened or shortened it. Example: a two-character run replaced
                // by three characters shifts the next run's position by one.
                offset += digits.Length - match.Length;
            }

            return AddressSearch.IsMatch(text, pattern);
        }
    }

    /// <summary>
    /// Maps each of the ten single kanji digits to the full-width digit at the same position, with
    /// no place values, so 二〇 becomes ２０; 十 and larger units are left to KanjiNumberMatcher.
    /// </summary>
    private class KanjiDigitMatcher : IAddressMatcher
    {
        private static readonly Regex KanjiDigitRegex;
        private const string KanjiDigits = "〇一二三四五六七八九";
        private const string FullWidthDigits = "０１２３４５６７８９";
        private static readonly Dictionary<char, char> DigitMap;

        static KanjiDigitMatcher()
        {
            KanjiDigitRegex = new Regex("[〇一二三四五六七八九]+", RegexOptions.Singleline);
            DigitMap = new Dictionary<char, char>();
            for (int i = 0; i < 10; i++)
            {
                DigitMap.Add(KanjiDigits[i], FullWidthDigits[i]);
            }
        }

        public bool Matches(string text, string pattern)
        {
            if (!KanjiDigitRegex.IsMatch(text))
                return false;

            foreach (Match match in KanjiDigitRegex.Matches(text))
            {
                if (!match.Success)
                    continue;

                var sb = new StringBuilder();
                foreach (char ch in match.Value)
                {
                    sb.Append(DigitMap[ch]);
                }

                string digits = sb.ToString();
                // Each kanji digit becomes exactly one character, so the text keeps its length,
                // and later match positions stay valid without an offset.
                text = text.Remove(match.Index, match.Length);
                text = text.Insert(match.Index, digits);
            }

            return AddressSearch.IsMatch(text, pattern);
        }
    }

    /// <summary>
    /// Accepts a text that starts with a block number inside a pattern range of the form start～end,
    /// written in full-width digits with an optional unit suffix. Subclasses set the numeral form
    /// the text may use through BlockRegex and ParseBound. Example: the pattern ３～５丁目 and a text
    /// beginning 4丁目 give from 3, to 5 and value 4 with equal suffixes, so they match.
    /// </summary>
    private abstract class RangeMatcherBase : IAddressMatcher
    {
        /// <summary>
        /// The conditional groups try 丁目, then 番地, then a single character from 番線丁組区号. Both suffix
        /// captures share one name, and Groups["Suffix"].Value returns the last one captured.
        /// </summary>
        private static readonly Regex RangeRegex = new Regex("^(?<RangeStart>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))?～(?<RangeEnd>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))?$", RegexOptions.Compiled | RegexOptions.Singleline);

        protected abstract string ParseBound(string text, out int value);

        public bool Matches(string text, string pattern)
        {
            if (!IsRangeCandidate(text, pattern))
                return false;

            Match m = RangeRegex.Match(pattern);
            if (!m.Success)
                return false;

            string rangeStart = m.Groups["RangeStart"].Value;
            string rangeEnd = m.Groups["RangeEnd"].Value;
            string suffix = m.Groups["Suffix"].Value;
            int from = ParseNumber(rangeStart);
            int to = ParseNumber(rangeEnd);

            // A reversed range such as ５～３ never matches.
            if (to < from)
                return false;

            int value;
            string textSuffix = this.ParseBound(text, out value);
            // Suffixes must be equal under current-culture comparison. Every BlockRegex requires a
            // unit, so a pattern range without one never matches.
            if (string.Compare(suffix, textSuffix, StringComparison.CurrentCulture) != 0)
                return false;

            return value <= to && value >= from;
        }

        /// <summary>
        /// Reads full-width digits, each taken as its distance from ０; example: １２ gives 1×10+2 =
        /// 12.
        /// </summary>
        protected static int ParseNumber(string s)
        {
            int result = 0;
            foreach (char ch in s)
            {
                result *= 10;
                result += ch - '０';
            }
            return result;
        }

        /// <summary>
        /// The base test checks only the pattern; each subclass first requires the text to start
        /// with a number in its own form.
        /// </summary>
        protected virtual bool IsRangeCandidate(string text, string pattern)
        {
            return RangeRegex.IsMatch(pattern);
        }
    }

    /// <summary>
    /// Text form: ASCII digits followed by a unit, parsed with int.TryParse. An overflowing number
    /// gives -1 and an empty suffix, which fails the suffix comparison.
    /// </summary>
    private class ArabicBlockMatcher : RangeMatcherBase
    {
        private static Regex BlockRegex = new Regex("^(?<Value>[0-9]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))", RegexOptions.Singleline);

        protected override bool IsRangeCandidate(string text, string pattern)
        {
            if (!BlockRegex.IsMatch(text))
                return false;
            return base.IsRangeCandidate(text, pattern);
        }

        protected override string ParseBound(string text, out int value)
        {
            Match m = BlockRegex.Match(text);
            value = -1;
            string suffix = string.Empty;

            if (!m.Success)
                return suffix;

            suffix = m.Groups["Suffix"].Value;
            if (int.TryParse(m.Groups["Value"].Value, out value))
                return suffix;

            value = -1;
            return string.Empty;
        }
    }

    /// <summary>
    /// Text form: full-width digits followed by a unit, read with the base ParseNumber.
    /// </summary>
    private class FullWidthBlockMatcher : RangeMatcherBase
    {
        private static Regex BlockRegex = new Regex("^(?<Value>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))", RegexOptions.Singleline);

        protected override bool IsRangeCandidate(string text, string pattern)
        {
            if (!BlockRegex.IsMatch(text))
                return false;
            return base.IsRangeCandidate(text, pattern);
        }

        protected override string ParseBound(string text, out int value)
        {
            Match m = BlockRegex.Match(text);
            value = -1;
            string suffix = string.Empty;

            if (!m.Success)
                return suffix;

            suffix = m.Groups["Suffix"].Value;
            string digits = m.Groups["Value"].Value;
            value = ParseNumber(digits);
            return suffix;
        }
    }

    /// <summary>
    /// Text form: single kanji digits read by position, so 一二番 gives 12; units such as 十 are not in
    /// its BlockRegex.
    /// </summary>
    private class KanjiDigitBlockMatcher : RangeMatcherBase
    {
        private static Regex BlockRegex;
        private const string KanjiDigits = "〇一二三四五六七八九";
        private static readonly Dictionary<char, int> DigitValues;

        static KanjiDigitBlockMatcher()
        {
            BlockRegex = new Regex("^(?<Value>[〇一二三四五六七八九]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))", RegexOptions.Singleline);
            DigitValues = new Dictionary<char, int>();
            for (int i = 0; i < 10; i++)
            {
                DigitValues.Add(KanjiDigits[i], i);
            }
        }

        protected override bool IsRangeCandidate(string text, string pattern)
        {
            if (!BlockRegex.IsMatch(text))
                return false;
            return base.IsRangeCandidate(text, pattern);
        }

        protected override string ParseBound(string text, out int value)
        {
            Match m = BlockRegex.Match(text);
            value = -1;
            string suffix = string.Empty;

            if (!m.Success)
                return suffix;

            suffix = m.Groups["Suffix"].Value;
            string digits = m.Groups["Value"].Value;
            value = this.ParseKanjiDigits(digits);
            return suffix;
        }

        /// <summary>
        /// Each digit multiplies the running total by ten before adding itself; example: 三〇 gives
        /// 3×10+0 = 30.
        /// </summary>
        private int ParseKanjiDigits(string s)
        {
            int result = 0;
            foreach (char ch in s)
            {
                result *= 10;
                result += DigitValues[ch];
            }
            return result;
        }
    }

    /// <summary>
    /// Text form: kanji numerals with units such as 十 and 百, valued by
    /// KanjiNumberParser.ParseKanjiNumber and narrowed to int. A -1 result stays -1, below any
    /// range start.
    /// </summary>
    private class KanjiNumberBlockMatcher : RangeMatcherBase
    {
        private static Regex BlockRegex = new Regex("^(?<Value>[〇一二三四五六七八九十百千万億兆]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区号])))", RegexOptions.Singleline);

        protected override bool IsRangeCandidate(string text, string pattern)
        {
            if (!BlockRegex.IsMatch(text))
                return false;
            return base.IsRangeCandidate(text, pattern);
        }

        protected override string ParseBound(string text, out int value)
        {
            Match m = BlockRegex.Match(text);
            value = -1;
            string suffix = string.Empty;

            if (!m.Success)
                return suffix;

            suffix = m.Groups["Suffix"].Value;
            string digits = m.Groups["Value"].Value;
            value = (int)KanjiNumberParser.ParseKanjiNumber(digits);
            return suffix;
        }
    }
    #endregion

    #region expanders
    /// <summary>
    /// Always succeeds with the input as a single name and kana, which makes it the catch-all that
    /// ends both expander chains.
    /// </summary>
    private class IdentityExpander : IAddressExpander
    {
        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            values = new string[] { text };
            kanaValues = new string[] { kana };
            return true;
        }
    }

    /// <summary>
    /// Expands a sub-number range such as Ｎの３～Ｎの５, with kana Nﾉ3-Nﾉ5, into one entry per
    /// sub-number, keeping the main number, prefix and suffix. The numbers are read from the kana;
    /// the kanji side keeps its own main number and writes each sub-number with ToFullWidth.
    /// Example: kana 12ﾉ3-12ﾉ5 gives 12ﾉ3, 12ﾉ4 and 12ﾉ5, with names １２の３, １２の４ and １２の５.
    /// </summary>
    private class SubNumberRangeExpander : IAddressExpander
    {
        /// <summary>
        /// Largest allowed end minus start, so one range yields at most 51 entries.
        /// </summary>
        private const int MaxRange = 50;

        private static readonly Regex KanjiRegex = new Regex("^(?<Prefix>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D]+)?(?<MainNum>[０-９]+)の(?<SubRangeStart>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区])))?～(?<MainNum>[０-９]+)の(?<SubRangeEnd>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区])))?$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaRegex = new Regex("^(?<Prefix>[\\uFF66-\\uFF9F]+)?(?<MainNumStart>[0-9]+)ﾉ(?<SubRangeStart>[0-9]+)(?<Suffix>[\\uFF66-\\uFF9F]+)?-(?<MainNumEnd>[0-9]+)ﾉ(?<SubRangeEnd>[0-9]+)(?<Suffix>[\\uFF66-\\uFF9F]+)?$", RegexOptions.Compiled);

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            values = null;
            kanaValues = null;

            if (!KanaRegex.IsMatch(kana) || !KanjiRegex.IsMatch(text))
                return false;

            Match m = KanaRegex.Match(kana);
            if (!m.Success)
                return false;

            string mainStart = m.Groups["MainNumStart"].Value;
            string mainEnd = m.Groups["MainNumEnd"].Value;
            string subStart = m.Groups["SubRangeStart"].Value;
            string subEnd = m.Groups["SubRangeEnd"].Value;
            string kanaSuffix = m.Groups["Suffix"].Value;
            string kanaPrefix = m.Groups["Prefix"].Value;

            // Kana main numbers that differ, as in 1ﾉ2-3ﾉ4, are not this expander's case, and the
            // input falls through to the next expander.
            if (string.CompareOrdinal(mainStart, mainEnd) != 0)
                return false;

            m = KanjiRegex.Match(text);
            if (!m.Success)
                return false;

            // MainNum is captured twice in the kanji pattern; Value gives the second capture,
            // after ～.
            string suffix = m.Groups["Suffix"].Value;
            string prefix = m.Groups["Prefix"].Value;
            string mainNum = m.Groups["MainNum"].Value;

            int from;
            int to;
            if (int.TryParse(subStart, out from) && int.TryParse(subEnd, out to))
            {
                // A reversed or too-wide range still returns true with the input unchanged, so
                // later expanders in the chain are not tried.
                if (to - from < 0 || to - from > MaxRange)
                {
                    values = new string[] { text };
                    kanaValues = new string[] { kana };
                    return true;
                }

                var list = new List<string>();
                var kanaList = new List<string>();
                for (int i = from; i <= to; i++)
                {
                    kanaList.Add(string.Concat(kanaPrefix, mainStart, "ﾉ", i.ToString(CultureInfo.CurrentCulture), kanaSuffix));
                    list.Add(string.Concat(prefix, mainNum, "の", RangeExpander.ToFullWidth(i.ToString(CultureInfo.CurrentCulture)), suffix));
                }

                values = list.ToArray();
                kanaValues = kanaList.ToArray();
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Expands start～end ranges that share an optional prefix and unit suffix. The prefix groups
    /// are lazy and optional, so as few leading characters as possible go to the prefix and the
    /// rest to the start number. Example: kana 1-3 with name １～３丁目 gives kana 1, 2 and 3 and names
    /// １丁目, ２丁目 and ３丁目.
    /// </summary>
    private class RangeExpander : IAddressExpander
    {
        private const int MaxRange = 50;

        private static readonly Regex KanjiRegex = new Regex("^(?<Prefix>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D０-９]+?)??(?<RangeStart>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区])))?～(?<RangeEnd>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区])))?$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaRegex = new Regex("^(?<Prefix>[\\uFF66-\\uFF9F0-9]+?)??(?<RangeStart>[0-9]+)(?<Suffix>[\\uFF66-\\uFF9F]+)?-(?<RangeEnd>[0-9]+)(?<Suffix>[\\uFF66-\\uFF9F]+)?$", RegexOptions.Compiled);

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            values = null;
            kanaValues = null;

            if (!KanaRegex.IsMatch(kana) || !KanjiRegex.IsMatch(text))
                return false;

            Match m = KanaRegex.Match(kana);
            if (!m.Success)
                return false;

            string rangeStart = m.Groups["RangeStart"].Value;
            string rangeEnd = m.Groups["RangeEnd"].Value;
            string kanaSuffix = m.Groups["Suffix"].Value;
            string kanaPrefix = m.Groups["Prefix"].Value;

            m = KanjiRegex.Match(text);
            if (!m.Success)
                return false;

            string suffix = m.Groups["Suffix"].Value;
            string prefix = m.Groups["Prefix"].Value;

            int from;
            int to;
            if (int.TryParse(rangeStart, out from) && int.TryParse(rangeEnd, out to))
            {
                // A reversed range, or one wider than MaxRange, returns the input unchanged and
                // still reports success.
                if (to - from < 0 || to - from > MaxRange)
                {
                    values = new string[] { text };
                    kanaValues = new string[] { kana };
                    return true;
                }

                var list = new List<string>();
                var kanaList = new List<string>();
                for (int i = from; i <= to; i++)
                {
                    kanaList.Add(string.Concat(kanaPrefix, i.ToString(CultureInfo.CurrentCulture), kanaSuffix));
                    list.Add(string.Concat(prefix, ToFullWidth(i.ToString(CultureInfo.CurrentCulture)), suffix));
                }

                values = list.ToArray();
                kanaValues = kanaList.ToArray();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds 0xFEE0 to every character, which moves ASCII digits to their full-width forms: '7'
        /// (0x37) becomes 0xFF17, ７.
        /// </summary>
        public static string ToFullWidth(string s)
        {
            int offset = 0xFEE0;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                sb.Append((char)(s[i] + offset));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Splits a list joined by 、 or ・ (kana ､ or ･) into elements, then expands each element
    /// through the sub-number range, range and identity expanders, in that order. When the kana is
    /// not a matching list, each element gets empty kana, which the range expanders reject, so such
    /// elements pass through IdentityExpander unexpanded.
    /// </summary>
    private class ListExpander : IAddressExpander
    {
        /// <summary>
        /// A separate chain from Expanders, so list elements are never split again as lists.
        /// </summary>
        private static List<IAddressExpander> elementExpanders;
        private static object elementExpandersLock = new object();

        private static readonly Regex KanjiListRegex = new Regex("^((?<Element>[０-９\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300Dー～・]+)[、\\u30FB])+(?<Element>[０-９\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300Dー～・]+)$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaListRegex = new Regex("^((?<Element>[\\uFF66-\\uFF9F0-9\\-･]+)[､\\uFF65])+(?<Element>[\\uFF66-\\uFF9F0-9\\-･]+)$", RegexOptions.Compiled | RegexOptions.Singleline);

        private static List<IAddressExpander> ElementExpanders
        {
            get
            {
                if (elementExpanders == null)
                {
                    lock (elementExpandersLock)
                    {
                        if (elementExpanders == null)
                        {
                            elementExpanders = new List<IAddressExpander>();
                            elementExpanders.Add(new SubNumberRangeExpander());
                            elementExpanders.Add(new RangeExpander());
                            elementExpanders.Add(new IdentityExpander());
                        }
                    }
                }

                return elementExpanders;
            }
        }

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            kanaValues = null;
            values = null;

            // Element characters include full-width digits, ～ and ー, so a range such as ３～５ can be
            // an element and is expanded in the second pass.
            if (!KanjiListRegex.IsMatch(text))
                return false;

            Match m = KanjiListRegex.Match(text);
            if (!m.Success)
                return false;

            var list = new List<string>();
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                list.Add(capture.Value);
            }

            m = KanaListRegex.Match(kana);
            var kanaList = new List<string>();
            if (m.Success)
            {
                foreach (Capture capture in m.Groups["Element"].Captures)
                {
                    kanaList.Add(capture.Value);
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    kanaList.Add(string.Empty);
                }
            }

            values = list.ToArray();
            kanaValues = kanaList.ToArray();

            // The arrays keep the raw elements, and the cleared lists are reused to collect the
            // expanded results.
            list.Clear();
            kanaList.Clear();

            List<IAddressExpander> expanderList = ElementExpanders;

            for (int i = 0; i < values.Length; i++)
            {
                string element = values[i];
                string kanaElement = kanaValues[i];

                for (int j = 0; j < expanderList.Count; j++)
                {
                    string[] expanded = null;
                    string[] expandedKana = null;

                    if (expanderList[j].Expand(element, kanaElement, out expanded, out expandedKana))
                    {
                        list.AddRange(expanded);
                        kanaList.AddRange(expandedKana);
                        break;
                    }
                }
            }

            values = list.ToArray();
            kanaValues = kanaList.ToArray();
            return true;
        }
    }

    /// <summary>
    /// Splits name lists whose elements hold only kanji, kana and the listed symbols, with no
    /// digits or ～, so numbered lists fall through to the later expanders. Elements are returned as
    /// they are, with kana from the kana list, or empty kana when that list does not parse.
    /// </summary>
    private class CommaListExpander : IAddressExpander
    {
        private static readonly Regex KanjiListRegex = new Regex("^((?<Element>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300Dー]+)[、\\u30FB])+(?<Element>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300Dー]+)$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaListRegex = new Regex("^((?<Element>[\\uFF66-\\uFF9F0-9\\-]+)[､\\uFF65])+(?<Element>[\\uFF66-\\uFF9F0-9\\-]+)$", RegexOptions.Compiled | RegexOptions.Singleline);

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            kanaValues = null;
            values = null;

            if (!KanjiListRegex.IsMatch(text))
                return false;

            Match m = KanjiListRegex.Match(text);
            if (!m.Success)
                return false;

            var list = new List<string>();
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                list.Add(capture.Value);
            }

            m = KanaListRegex.Match(kana);
            var kanaList = new List<string>();
            if (m.Success)
            {
                foreach (Capture capture in m.Groups["Element"].Captures)
                {
                    kanaList.Add(capture.Value);
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    kanaList.Add(string.Empty);
                }
            }

            values = list.ToArray();
            kanaValues = kanaList.ToArray();
            return true;
        }
    }

    /// <summary>
    /// Splits lists of full-width numbers joined by 、 that share one prefix and unit suffix, and
    /// attaches both to every element; the kanji and the kana must both match. Example: １、３、５番地
    /// with kana 1､3､5ﾊﾞﾝﾁ gives １番地, ３番地 and ５番地, with kana 1ﾊﾞﾝﾁ, 3ﾊﾞﾝﾁ and 5ﾊﾞﾝﾁ.
    /// </summary>
    private class NumberListExpander : IAddressExpander
    {
        private static readonly Regex KanjiRegex = new Regex("^(?<Prefix>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D]+)?((?<Element>[０-９]+)、)+(?<Element>[０-９]+)(?<Suffix>(?(丁目)丁目|(?(番地)番地|[番線丁組区])))?$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaRegex = new Regex("^(?<Prefix>[\\uFF66-\\uFF9F]+)?((?<Element>[0-9]+)､)+(?<Element>[0-9]+)(?<Suffix>[\\uFF66-\\uFF9F]+)?$", RegexOptions.Compiled | RegexOptions.Singleline);

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            values = null;
            kanaValues = null;

            if (!KanaRegex.IsMatch(kana) || !KanjiRegex.IsMatch(text))
                return false;

            Match m = KanjiRegex.Match(text);
            if (!m.Success)
                return false;

            var list = new List<string>();
            string prefix = m.Groups["Prefix"].Value;
            string suffix = m.Groups["Suffix"].Value;
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                list.Add(prefix + capture.Value + suffix);
            }

            m = KanaRegex.Match(kana);
            if (!m.Success)
                return false;

            var kanaList = new List<string>();
            string kanaPrefix = m.Groups["Prefix"].Value;
            string kanaSuffix = m.Groups["Suffix"].Value;
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                kanaList.Add(kanaPrefix + capture.Value + kanaSuffix);
            }

            values = list.ToArray();
            kanaValues = kanaList.ToArray();
            return true;
        }
    }

    /// <summary>
    /// Handles lists whose elements are single numbers or ranges and whose unit is 丁目 or 番地 (kana
    /// ﾁﾖｳﾒ or ﾊﾞﾝﾁ). Plain elements get the prefix and suffix; range elements expand through the
    /// kana numbers up to a span of 50. Example: １、３～５丁目 with kana 1､3-5ﾁﾖｳﾒ gives １丁目, ３丁目, ４丁目
    /// and ５丁目.
    /// </summary>
    private class MixedRangeExpander : IAddressExpander
    {
        private static readonly Regex KanjiRegex = new Regex("^(?<Prefix>[\\u3300-\\u4DBF\\u3041-\\u30FA\\u4E00-\\u9FFF\\uF900-\\uFAFF\\u3005\\u300C\\u300D]+)?((?<Element>[０-９～－]+)、)+(?<Element>[０-９～－]+)(?<Suffix>(?(丁目)丁目|番地))$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaRegex = new Regex("^(?<Prefix>[\\uFF66-\\uFF9F]+)?((?<Element>[0-9\\-]+)､)+(?<Element>[0-9\\-]+)(?<Suffix>(?(ﾁﾖｳﾒ)ﾁﾖｳﾒ|ﾊﾞﾝﾁ))$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex RangeRegex = new Regex("^(?<RangeStart>[０-９]+)～(?<RangeEnd>[０-９]+)$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex KanaRangeRegex = new Regex("^(?<RangeStart>[0-9]+)-(?<RangeEnd>[0-9]+)$", RegexOptions.Compiled | RegexOptions.Singleline);

        public bool Expand(string text, string kana, out string[] values, out string[] kanaValues)
        {
            values = null;
            kanaValues = null;

            if (!KanjiRegex.IsMatch(text) || !KanaRegex.IsMatch(kana))
                return false;

            Match m = KanjiRegex.Match(text);
            if (!m.Success)
                return false;

            string suffix = m.Groups["Suffix"].Value;
            string prefix = m.Groups["Prefix"].Value;
            var elements = new List<string>();
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                elements.Add(capture.Value);
            }

            m = KanaRegex.Match(kana);
            if (!m.Success)
                return false;

            string kanaSuffix = m.Groups["Suffix"].Value;
            string kanaPrefix = m.Groups["Prefix"].Value;
            var kanaElements = new List<string>();
            foreach (Capture capture in m.Groups["Element"].Captures)
            {
                kanaElements.Add(capture.Value);
            }

            var list = new List<string>();
            var kanaList = new List<string>();

            for (int i = 0; i < elements.Count; i++)
            {
                string element = elements[i];
                // Kana elements are paired by position, and a missing one becomes empty.
                string kanaElement = i < kanaElements.Count ? kanaElements[i] : "";

                if (!RangeRegex.IsMatch(element))
                {
                    list.Add(prefix + element + suffix);
                    kanaList.Add(kanaPrefix + kanaElement + kanaSuffix);
                    continue;
                }

                m = KanaRangeRegex.Match(kanaElement);
                // A range whose kana is not a plain range is added bare, without prefix or suffix.
                if (!m.Success)
                {
                    list.Add(element);
                    kanaList.Add(kanaElement);
                    continue;
                }

                string rangeStart = m.Groups["RangeStart"].Value;
                string rangeEnd = m.Groups["RangeEnd"].Value;

                m = RangeRegex.Match(element);
                if (!m.Success)
                {
                    list.Add(element);
                    kanaList.Add(kanaElement);
                    continue;
                }

                int from;
                int to;
                if (int.TryParse(rangeStart, out from) && int.TryParse(rangeEnd, out to))
                {
                    // A reversed range, or one wider than 50, is kept as a single entry with its
                    // prefix and suffix.
                    if (to - from < 0 || to - from > 50)
                    {
                        list.Add(prefix + element + suffix);
                        kanaList.Add(kanaPrefix + kanaElement + kanaSuffix);
                    }
                    else
                    {
                        for (int k = from; k <= to; k++)
                        {
                            kanaList.Add(kanaPrefix + k.ToString(CultureInfo.CurrentCulture) + kanaSuffix);
                            list.Add(prefix + RangeExpander.ToFullWidth(k.ToString(CultureInfo.CurrentCulture)) + suffix);
                        }
                    }
                }
            }

            values = list.ToArray();
            kanaValues = kanaList.ToArray();
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Text-versus-pattern test, used through CompositeMatcher by MatchSubTown. Argument order
    /// matters, because the range matchers read the range from the pattern and the number from the
    /// text.
    /// </summary>
    private interface IAddressMatcher
    {
        bool Matches(string text, string pattern);
    }

    /// <summary>
    /// Splits one name and its kana into arrays of names and kana. A false result means the input
    /// is not in this expander's form, and GetValues tries the next one.
    /// </summary>
    private interface IAddressExpander
    {
        bool Expand(string text, string kana, out string[] values, out string[] kanaValues);
    }
}
