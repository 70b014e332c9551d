/*
 * Looks up postal addresses and company entries in a comma-separated data file whose lines, region
 * offsets, region list and postal-prefix index are held in static fields shared by every instance
 * and reloaded when the file's write time changes. The static constructor picks the file path, and
 * every search calls EnsureLoaded before reading. Region i covers the lines from offsets[i] up to
 * offsets[i+1], or to the end for the last region, so searches scan only the ranges they need.
 * Each matching line becomes a CompanyAddressInfo, and when withKana is set the Kana readings are
 * filled in through AddressLookup.
 */
using GrapeCity.Win.JPAddress;
using AddressInfo = GrapeCity.Win.Spread.InputMan.CellType.AddressInfo;
using CompanyAddressInfo = GrapeCity.Win.Spread.InputMan.CellType.CompanyAddressInfo;
using GcJPAddress = GrapeCity.Win.Spread.InputMan.CellType.GcAddress;
using RegionInfo = GrapeCity.Win.JPAddress.RegionInfo;
using ZipCodeType = GrapeCity.Win.Spread.InputMan.CellType.ZipCodeType;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;

internal class AddressLookup2
{
	internal const string DataFileName = "JIGYOSYO.DAT";

	/// <summary>
	/// One record per element, each a comma-separated line; field 7 holds the postal code and field
	/// 10 begins with a digit for the ZipCodeType.
	/// </summary>
	private static string[] lines;

	private static readonly object syncRoot = new object();

	/// <summary>
	/// Parallel to regions: offsets[i] is the index in lines of the first record of region i.
	/// </summary>
	private static int[] offsets;

	private static RegionInfo[] regions;

	/// <summary>
	/// Keyed by the first three postal-code digits; each list holds region indexes into offsets,
	/// not line indexes.
	/// </summary>
	private static Dictionary<string, List<int>> nameIndex;

	private static string dataFilePath = ".\\JIGYOSYO.DAT";

	/// <summary>
	/// Starts at MinValue so the first EnsureLoaded call compares unequal and tries a load.
	/// </summary>
	private static DateTime lastWriteTime = DateTime.MinValue;

	/// <summary>
	/// The arrays are replaced only when a loaded file reports a version different from this one,
	/// so a rewrite with the same version keeps the current data.
	/// </summary>
	private static Version loadedVersion;

	private GcJPAddress owner;

	internal static string DataDirectory => Path.GetDirectoryName(dataFilePath);

	/// <summary>
	/// All four accessors load lazily on first use, but each search also calls EnsureLoaded itself.
	/// </summary>
	private string[] Lines
	{
		get
		{
			if (lines == null)
			{
				EnsureLoaded();
			}
			return lines;
		}
	}

	private RegionInfo[] Regions
	{
		get
		{
			if (regions == null)
			{
				EnsureLoaded();
			}
			return regions;
		}
	}

	private int[] Offsets
	{
		get
		{
			if (offsets == null)
			{
				EnsureLoaded();
			}
			return offsets;
		}
	}

	private Dictionary<string, List<int>> NameIndex
	{
		get
		{
			if (nameIndex == null)
			{
				EnsureLoaded();
			}
			return nameIndex;
		}
	}

	/// <summary>
	/// Chooses the data path in this order: the JPAddressDataFileDirectory app setting, then the
	/// directory from AddressLookup.ReadRegistryDirectory, then the application base directory. The
	/// first two return as soon as they give a path.
	/// </summary>
	static AddressLookup2()
	{
		string environmentVariable = string.Empty;
		// Any exception while reading configuration is swallowed, so the registry and
		// base-directory fallbacks still run.
		try
		{
			string text = ConfigurationManager.AppSettings["JPAddressDataFileDirectory"];
			if (!string.IsNullOrEmpty(text))
			{
				// Backslashes in the configured directory become the platform separator before the
				// file name is appended.
				environmentVariable = Path.Combine(text.Replace('\\', Path.DirectorySeparatorChar), "JIGYOSYO.DAT");
			}
		}
		catch
		{
		}
		if (!string.IsNullOrEmpty(environmentVariable))
		{
			dataFilePath = environmentVariable;
			return;
		}
		environmentVariable = AddressLookup.ReadRegistryDirectory();
		if (!string.IsNullOrEmpty(environmentVariable))
		{
			dataFilePath = Path.Combine(environmentVariable, "JIGYOSYO.DAT");
			return;
		}
		string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
		if (!string.IsNullOrEmpty(baseDirectory))
		{
			dataFilePath = Path.Combine(baseDirectory, "JIGYOSYO.DAT");
		}
		// If neither this file nor the sibling address files sit in the application base
		// directory, the path falls back to the shared application-data folder, preferring the
		// SOLDENIX folder over the GrapeCity one when it exists. The base-directory path set just
		// above is overwritten in that case.
		if (!File.Exists(dataFilePath) && !File.Exists(Path.Combine(baseDirectory, "shigai_list.dat")) && !File.Exists(Path.Combine(baseDirectory, "KEN_ALL.DAT")))
		{
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			folderPath = ((!Directory.Exists(Path.Combine(folderPath, "SOLDENIX\\JPAddress"))) ? Path.Combine(folderPath, "GrapeCity\\JPAddress") : Path.Combine(folderPath, "SOLDENIX\\JPAddress"));
			dataFilePath = Path.Combine(folderPath, "JIGYOSYO.DAT");
		}
	}

	/// <summary>
	/// The owner is handed to every AddressLookup created for Kana lookups, and a null owner throws
	/// InvalidOperationException.
	/// </summary>
	internal AddressLookup2(GcJPAddress address)
	{
		if (address == null)
		{
			throw new InvalidOperationException();
		}
		owner = address;
	}

	public IEnumerable<AddressInfo> SearchByPostalCode(string postalCode)
	{
		return SearchByPostalCodeRaw(postalCode, false);
	}

	/// <summary>
	/// Accepts only 3 or 7 characters that char.IsNumber accepts; anything else returns an empty
	/// array without loading data.
	/// </summary>
	public IEnumerable<AddressInfo> SearchByPostalCodeRaw(string postalCode, bool withKana)
	{
		if (string.IsNullOrEmpty(postalCode) || (postalCode.Length != 7 && postalCode.Length != 3))
		{
			return new CompanyAddressInfo[0];
		}
		for (int i = 0; i < postalCode.Length; i++)
		{
			if (!char.IsNumber(postalCode[i]))
			{
				return new CompanyAddressInfo[0];
			}
		}
		EnsureLoaded();
		List<AddressInfo> list3 = new List<AddressInfo>();
		string[] array = Lines;
		int[] array2 = Offsets;
		RegionInfo[] array3 = Regions;
		List<int> list;
		// For "1000001" the key is "100"; an unindexed key falls back to scanning every region.
		string key = postalCode.Substring(0, 3);
		if (NameIndex.ContainsKey(key))
		{
			list = NameIndex[key];
		}
		else
		{
			list = new List<int>();
			for (int j = 0; j < array2.Length; j++)
			{
				list.Add(j);
			}
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		string cityCode = string.Empty;
		List<RegionInfo> list2 = new List<RegionInfo>();
		int townStart = 0;
		int num2 = 0;
		int num3 = 0;
		while (num2 < list.Count)
		{
			int regionIndex = list[num2++];
			int num4 = array2[regionIndex];
			int num5 = array.Length;
			if (++regionIndex < array2.Length)
			{
				num5 = array2[regionIndex];
			}
			AddressLookup lookup = new AddressLookup(owner);
			for (int num6 = num4; num6 < num5; num6++)
			{
				string[] array4 = array[num6].Split(',');
				// A prefix test, so a 3-digit code returns every record whose postal code starts
				// with those digits.
				if (!array4[7].StartsWith(postalCode))
				{
					continue;
				}
				string text = string.Empty;
				// The region Kana search starts at num3 and, if nothing matches, wraps around to
				// scan from 0 up to num3.
				for (int k = num3; k < array3.Length; k++)
				{
					RegionInfo regionInfo = array3[k];
					if (array4[0].StartsWith(regionInfo.Code))
					{
						text = regionInfo.Kana;
						num3 = num2;
						break;
					}
				}
				if (string.IsNullOrEmpty(text))
				{
					for (int l = 0; l < num3; l++)
					{
						RegionInfo regionInfo2 = array3[l];
						if (array4[0].StartsWith(regionInfo2.Code))
						{
							text = regionInfo2.Kana;
							num3 = num2;
							break;
						}
					}
				}
				string text2 = array4[4];
				string text3 = string.Empty;
				string text4 = array4[5];
				string text5 = string.Empty;
				// The dictionary caches Kana by name for both cities and towns during this one
				// call. A city not yet cached reloads the town list for field 0's code and
				// restarts townStart at 0.
				if (withKana)
				{
					if (dictionary.ContainsKey(text2))
					{
						text3 = dictionary[text2];
					}
					else
					{
						cityCode = array4[0];
						list2 = new List<RegionInfo>(lookup.GetTownsOfCity(cityCode));
						townStart = 0;
						foreach (RegionInfo item in lookup.GetCitiesOfPrefecture(cityCode.Substring(0, 2)))
						{
							// A city matches by name or by full code, and only the first match is
							// cached.
							if (string.Compare(item.Name, text2, StringComparison.CurrentCulture) == 0 || string.Compare(item.Code, cityCode, StringComparison.CurrentCulture) == 0)
							{
								text3 = item.Kana;
								dictionary.Add(text2, text3);
								break;
							}
						}
					}
					if (dictionary.ContainsKey(text4))
					{
						text5 = dictionary[text4];
					}
					else
					{
						// Town lookup starts at the last hit and wraps to the beginning, which is
						// cheap when consecutive records hold neighbouring towns.
						for (int m = townStart; m < list2.Count; m++)
						{
							RegionInfo regionInfo3 = list2[m];
							if (string.Compare(text4, regionInfo3.Name, StringComparison.CurrentCulture) == 0)
							{
								text5 = regionInfo3.Kana;
								dictionary.Add(text4, text5);
								townStart = m;
								break;
							}
						}
						if (string.IsNullOrEmpty(text5))
						{
							for (int n = 0; n < townStart; n++)
							{
								RegionInfo regionInfo4 = list2[n];
								if (string.Compare(text4, regionInfo4.Name, StringComparison.CurrentCulture) == 0)
								{
									text5 = regionInfo4.Kana;
									dictionary.Add(text4, text5);
									townStart = n;
									break;
								}
							}
						}
					}
				}
				else
				{
					// Without withKana the region Kana is discarded, so every Kana argument passed
					// below is empty.
					text = string.Empty;
				}
				// The last argument turns the first character of field 10 into a number; for
				// example, '2' minus 48 gives ZipCodeType value 2.
				list3.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], array4[3], text, text2, text3, text4, text5, array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
			}
		}
		return list3;
	}

	public IEnumerable<AddressInfo> SearchByPostalParts(string regionName, string cityName, string townName)
	{
		return SearchByRegionName(regionName, cityName + townName);
	}

	/// <summary>
	/// Finds the region by exact name, then matches the address against the city field, then the
	/// town field, then field 6, consuming the matched part at each step. Records land in list
	/// (full match), list2 (input ran out or was only partly matched at some step) or list3 (city
	/// and town matched but field 6 did not).
	/// </summary>
	public IEnumerable<AddressInfo> SearchByRegionName(string regionName, string address)
	{
		EnsureLoaded();
		regionName = AddressLookup.TrimLeadingSpaces(regionName);
		address = AddressLookup.TrimLeadingSpaces(address);
		int start = 0;
		int end = Lines.Length;
		RegionInfo[] array = Regions;
		int[] array2 = Offsets;
		RegionInfo region = null;
		for (int i = 0; i < array.Length; i++)
		{
			if (string.Compare(regionName, array[i].Name, StringComparison.CurrentCulture) == 0)
			{
				start = array2[i];
				region = array[i];
				if (++i < array.Length)
				{
					end = array2[i];
				}
				break;
			}
		}
		// An unknown region name yields an empty result, not a search of the whole file.
		if (region == null)
		{
			return new CompanyAddressInfo[0];
		}
		List<AddressInfo> list = new List<AddressInfo>();
		List<AddressInfo> list2 = new List<AddressInfo>();
		List<AddressInfo> list3 = new List<AddressInfo>();
		int num3 = 0;
		string[] array3 = Lines;
		for (int j = start; j < end; j++)
		{
			string[] array4 = array3[j].Split(',');
			string text = AddressLookup.TrimLeadingSpaces(array4[4]);
			string text2 = AddressLookup.StripOazaPrefix(array4[5]);
			string text3 = AddressLookup.StripKoazaPrefix(array4[6]);
			int num = 0;
			// On success num marks where the unmatched remainder of the address begins. On failure
			// the record is kept in list2 only if the input is empty or IsMatch accepts the field
			// against it; otherwise it is skipped.
			if (!AddressSearch.TryMatch(address, text, out num))
			{
				if (!string.IsNullOrEmpty(address) && !AddressSearch.IsMatch(text, address))
				{
					continue;
				}
				list2.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], region.Name, "", array4[4], "", array4[5], "", array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
				continue;
			}
			string b2 = address.Substring(num);
			b2 = AddressLookup.StripOazaPrefix(b2);
			// An empty town field counts as matched while consuming nothing, so the whole
			// remainder goes on to the field 6 step.
			if (string.IsNullOrEmpty(text2))
			{
				num = 0;
			}
			else if (!AddressSearch.TryMatch(b2, text2, out num))
			{
				if (!string.IsNullOrEmpty(b2) && !AddressSearch.IsMatch(text2, b2))
				{
					continue;
				}
				list2.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], region.Name, "", array4[4], "", array4[5], "", array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
				continue;
			}
			string text4 = b2.Substring(num);
			text4 = AddressLookup.StripKoazaPrefix(text4);
			if (string.IsNullOrEmpty(text3))
			{
				num = 0;
			}
			else if (!AddressSearch.TryMatch(text4, text3, out num))
			{
				if (!string.IsNullOrEmpty(text4) && !AddressSearch.IsMatch(text3, text4))
				{
					continue;
				}
				list2.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], region.Name, "", array4[4], "", array4[5], "", array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
				continue;
			}
			// A full match needs both field 6 and the remainder to be empty, or the remainder to
			// match field 6.
			if ((string.IsNullOrEmpty(text3) && string.IsNullOrEmpty(text4)) || AddressSearch.TryMatch(text3, text4, out num))
			{
				list.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], region.Name, "", array4[4], "", array4[5], "", array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
			}
			else if (num3 <= text3.Length)
			{
				num3 = text3.Length;
				list3.Add((AddressInfo)new CompanyAddressInfo(array4[2], array4[1], region.Name, "", array4[4], "", array4[5], "", array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
			}
		}
		// list3 is used only when there are no full and no partial matches. Otherwise the partial
		// matches follow the full ones.
		if (list.Count == 0 && list2.Count == 0)
		{
			list.AddRange(list3);
		}
		else
		{
			list.AddRange(list2);
		}
		return list;
	}

	/// <summary>
	/// Takes the first region, in Regions order, whose name prefixes the address, and searches the
	/// rest of the text within it.
	/// </summary>
	public IEnumerable<AddressInfo> SearchByAddressText(string address)
	{
		EnsureLoaded();
		address = AddressLookup.TrimLeadingSpaces(address);
		RegionInfo regionInfo = null;
		RegionInfo[] array = Regions;
		for (int i = 0; i < array.Length; i++)
		{
			RegionInfo regionInfo2 = array[i];
			if (address.StartsWith(regionInfo2.Name))
			{
				regionInfo = regionInfo2;
				break;
			}
		}
		if (regionInfo == null)
		{
			return new CompanyAddressInfo[0];
		}
		return SearchByRegionName(regionInfo.Name, address.Substring(regionInfo.Name.Length));
	}

	/// <summary>
	/// These four wrappers pass withKana false.
	/// </summary>
	public IEnumerable<CompanyAddressInfo> FindCompanies(string regionName, string keyword)
	{
		return FindCompaniesInRegion(regionName, keyword, false);
	}

	/// <summary>
	/// Searches field 2 of every line for the keyword without normalization.
	/// </summary>
	public IEnumerable<CompanyAddressInfo> FindCompaniesByCode(string keyword)
	{
		return FindCompaniesByPostalCode(keyword, false);
	}

	public IEnumerable<CompanyAddressInfo> FindCompaniesByParts(string regionName, string keyword)
	{
		return FindCompaniesByAddress(regionName, keyword, false);
	}

	public IEnumerable<CompanyAddressInfo> FindCompaniesByText(string keyword)
	{
		return FindCompaniesByKeyword(keyword, false);
	}

	/// <summary>
	/// If no region name matches, start and end stay 0 and Lines.Length, so the whole file is
	/// searched. This differs from FindCompaniesByAddress only in passing byReading false.
	/// </summary>
	public IEnumerable<CompanyAddressInfo> FindCompaniesInRegion(string regionName, string keyword, bool withKana)
	{
		EnsureLoaded();
		int start = 0;
		int end = Lines.Length;
		RegionInfo[] array = Regions;
		int[] array2 = Offsets;
		for (int i = 0; i < array.Length; i++)
		{
			if (string.Compare(regionName, array[i].Name, StringComparison.CurrentCulture) == 0)
			{
				start = array2[i];
				if (++i < array.Length)
				{
					end = array2[i];
				}
				break;
			}
		}
		return SearchCompanies(keyword, false, start, end, withKana);
	}

	public IEnumerable<CompanyAddressInfo> FindCompaniesByPostalCode(string keyword, bool withKana)
	{
		EnsureLoaded();
		return SearchCompanies(keyword, false, 0, Lines.Length, withKana);
	}

	public IEnumerable<CompanyAddressInfo> FindCompaniesByAddress(string regionName, string keyword, bool withKana)
	{
		EnsureLoaded();
		int start = 0;
		int end = Lines.Length;
		RegionInfo[] array = Regions;
		int[] array2 = Offsets;
		for (int i = 0; i < array.Length; i++)
		{
			if (string.Compare(regionName, array[i].Name, StringComparison.CurrentCulture) == 0)
			{
				start = array2[i];
				if (++i < array.Length)
				{
					end = array2[i];
				}
				break;
			}
		}
		return SearchCompanies(keyword, true, start, end, withKana);
	}

	public IEnumerable<CompanyAddressInfo> FindCompaniesByKeyword(string keyword, bool withKana)
	{
		EnsureLoaded();
		return SearchCompanies(keyword, true, 0, Lines.Length, withKana);
	}

	/// <summary>
	/// Scans lines start to end-1 and keeps records whose field 2 contains the keyword, or, when
	/// byReading is set, whose field 1 contains the normalized keyword. An empty or null keyword
	/// returns nothing.
	/// </summary>
	private IEnumerable<CompanyAddressInfo> SearchCompanies(string keyword, bool byReading, int start, int end, bool withKana)
	{
		if (string.IsNullOrEmpty(keyword))
		{
			return new CompanyAddressInfo[0];
		}
		string[] array3 = Lines;
		List<CompanyAddressInfo> list = new List<CompanyAddressInfo>();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		string cityCode = string.Empty;
		List<RegionInfo> list2 = new List<RegionInfo>();
		int townStart = 0;
		int num2 = 0;
		int[] array = Offsets;
		RegionInfo[] array2 = Regions;
		if (end >= array3.Length)
		{
			end = array3.Length;
		}
		// Moves num2 to the first region whose offset is not below start. With offsets {0,120,300}
		// and start 120, num2 becomes 1.
		while (num2 < array.Length && start > array[num2])
		{
			num2++;
		}
		if (byReading)
		{
			keyword = NormalizeKeyword(keyword);
		}
		for (int i = start; i < end; i++)
		{
			string[] array4 = array3[i].Split(',');
			string text = array4[2];
			string text2 = array4[1];
			if (byReading || !text.Contains(keyword))
			{
				if (!byReading || !text2.Contains(keyword))
				{
					continue;
				}
			}
			string text3 = string.Empty;
			string text4 = array4[4];
			string item = string.Empty;
			string text5 = array4[5];
			string text6 = string.Empty;
			if (withKana)
			{
				// Advances the region index until offsets[num2+1] is beyond i; it only moves
				// forward because i only grows.
				for (; num2 < array.Length - 1 && i >= array[num2 + 1]; num2++)
				{
				}
				text3 = array2[num2].Kana;
				AddressLookup lookup = new AddressLookup(owner);
				// A cached city still reloads the town list when the record's code differs from
				// the one last loaded, so the towns always belong to this record's city.
				if (dictionary.ContainsKey(text4))
				{
					item = dictionary[text4];
					if (cityCode != array4[0])
					{
						cityCode = array4[0];
						list2 = new List<RegionInfo>(lookup.GetTownsOfCity(cityCode));
						townStart = 0;
					}
				}
				else
				{
					cityCode = array4[0];
					list2 = new List<RegionInfo>(lookup.GetTownsOfCity(cityCode));
					townStart = 0;
					// Unlike the postal-code search, a city matches here by name only.
					foreach (RegionInfo item2 in lookup.GetCitiesOfPrefecture(cityCode.Substring(0, 2)))
					{
						if (string.Compare(item2.Name, text4, StringComparison.CurrentCulture) == 0)
						{
							item = item2.Kana;
							dictionary.Add(text4, item);
							break;
						}
					}
				}
				if (dictionary.ContainsKey(text5))
				{
					text6 = dictionary[text5];
				}
				else
				{
					for (int j = townStart; j < list2.Count; j++)
					{
						RegionInfo regionInfo = list2[j];
						if (string.Compare(text5, regionInfo.Name, StringComparison.CurrentCulture) == 0)
						{
							text6 = regionInfo.Kana;
							dictionary.Add(text5, text6);
							townStart = j;
							break;
						}
					}
					if (string.IsNullOrEmpty(text6))
					{
						for (int k = 0; k < townStart; k++)
						{
							RegionInfo regionInfo2 = list2[k];
							if (string.Compare(text5, regionInfo2.Name, StringComparison.CurrentCulture) == 0)
							{
								text6 = regionInfo2.Kana;
								dictionary.Add(text5, text6);
								townStart = k;
								break;
							}
						}
					}
				}
			}
			list.Add(new CompanyAddressInfo(text, text2, array4[3], text3, array4[4], item, array4[5], text6, array4[6], "", array4[7], array4[0], array4[9], (ZipCodeType)(array4[10][0] - 48)));
		}
		return list;
	}

	/// <summary>
	/// Replaces each character that CharConverter both targets and can convert, and copies every
	/// other character unchanged.
	/// </summary>
	private static string NormalizeKeyword(string keyword)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < keyword.Length; i++)
		{
			char c = keyword[i];
			if (CharConverter.IsTarget(c) && CharConverter.CanConvert(c))
			{
				stringBuilder.Append(CharConverter.Convert(c));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Checks the write time without the lock and again inside it, so concurrent callers load at
	/// most once per change.
	/// </summary>
	private static void EnsureLoaded()
	{
		// For a missing file this returns a fixed placeholder time rather than throwing, so the
		// comparison still works.
		DateTime writeTime = File.GetLastWriteTime(dataFilePath);
		if (writeTime == lastWriteTime)
		{
			return;
		}
		lock (syncRoot)
		{
			if (writeTime == lastWriteTime)
			{
				return;
			}
			AddressDataFileLegacy dataFile = new AddressDataFileLegacy(dataFilePath);
			dataFile.Load();
			// A failed load leaves the old arrays in place, yet lastWriteTime is still updated
			// below, so the file is not retried until its write time changes again.
			if (dataFile.IsLoaded && dataFile.FileVersion != loadedVersion)
			{
				loadedVersion = dataFile.FileVersion;
				dataFile.ReadMetadata();
				// Splitting on both CR and LF with RemoveEmptyEntries stops CRLF line endings from
				// producing blank records.
				lines = dataFile.Comment.Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				offsets = dataFile.OffsetTable;
				regions = dataFile.Regions;
				nameIndex = dataFile.NameIndex;
			}
			lastWriteTime = writeTime;
		}
	}
}
