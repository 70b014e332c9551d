/*
 * Turns the decoded data text, which DataFileLoader.ReadMetadata passes to ParseContent, into
 * three lookup structures read in a fixed order: an integer table, an array of RegionInfo and a
 * map from name strings to integer lists. Each section starts with a line holding its entry count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Win.JPAddress;

internal class AddressDataFile : DataFileLoader
{
	private int[] txtMap;
	public int[] OffsetTable { get { return this.txtMap; } }

	private Dictionary<string, List<int>> txtDic;
	public Dictionary<string, List<int>> NameIndex { get { return this.txtDic; } }

	private RegionInfo[] regionMap;
	public RegionInfo[] Regions { get { return this.regionMap; } }


	public AddressDataFile(string dataFilePath)
		: base(dataFilePath)
	{
	}

	protected override void ParseContent(string dataText)
	{
		using (var sr = new StringReader(dataText))
		{
			// 最大文字数
			var maxLen = int.Parse(sr.ReadLine());
			this.txtMap = new int[maxLen];
			for (var i = 0; i < maxLen; i++)
			{
				this.txtMap[i] = int.Parse(sr.ReadLine());
			}

			// リージョンマップのアイテム数
			var regionCount = int.Parse(sr.ReadLine());
			this.regionMap = new RegionInfo[regionCount];
			for (var i = 0; i < regionCount; i++)
			{
				this.regionMap[i] = RegionInfo.Parse(sr.ReadLine());
			}

			// 住所辞書
			var dicCount = int.Parse(sr.ReadLine());
			this.txtDic = new Dictionary<string, List<int>>();
			for (var i = 0; i < dicCount; i++)
			{
				var key = sr.ReadLine();
				// Empty pieces are dropped, so "3,,7," yields [3, 7] and a blank line yields an
				// empty list.
				var nums = sr.ReadLine().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				var list = new List<int>(nums.Length);
				for (var j = 0; j < nums.Length; j++)
				{
					list.Add(int.Parse(nums[j]));
				}

				// A repeated key overwrites the list stored for the earlier one.
				this.txtDic[key] = list;
			}
		}
	}
}
