using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The phone code data file (shigai_list.dat) for PhoneCodeLookup. Its data text is the code index in the line layout of
/// AddressDataFile's name index: a count, then that many pairs of a key line (the area code without its leading 0) and
/// a line of comma-separated numbers of the comment lines (the phone code rows) that the code covers.
/// </summary>
internal class ShigaiListReader : DataFileLoader
{
	private Dictionary<string, List<int>> codeIndex;
	public Dictionary<string, List<int>> CodeIndex { get { return this.codeIndex; } }

	public ShigaiListReader(string dataFilePath)
		: base(dataFilePath)
	{
	}

	protected override void ParseContent(string dataText)
	{
		using (var sr = new StringReader(dataText))
		{
			var count = int.Parse(sr.ReadLine());
			this.codeIndex = new Dictionary<string, List<int>>();
			for (var i = 0; i < count; i++)
			{
				var key = sr.ReadLine();
				var nums = sr.ReadLine().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				var list = new List<int>(nums.Length);
				for (var j = 0; j < nums.Length; j++)
				{
					list.Add(int.Parse(nums[j]));
				}
				this.codeIndex[key] = list;
			}
		}
	}
}
