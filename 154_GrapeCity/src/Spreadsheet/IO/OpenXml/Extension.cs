/*
 * Holds one extension's GUID, inner XML and attribute list. Each name/value pair is stored flat in
 * one array, with pair i at slots 2i and 2i + 1.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	/// <summary>
	/// This type supports the GrapeCity.Spreadsheet infrastructure and could not be used directly from your code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct Extension
	{
		internal Guid _uriGuid;

		private string[] _attributes;

		private int _attributeCount;

		internal string InnerXml;

		public void AddAttribute(string name, string value)
		{
			int num = (_attributeCount << 1);
			if (_attributeCount == 0)
			{
				_attributes = new string[2];
			}
			else if (num == _attributes.Length)
			{
				// Grows to (length + 4) & -4 when the array is full, so 2 slots become 4, then 8,
				// then 12.
				Array.Resize(ref _attributes, _attributes.Length + 4 & -4);
			}
			_attributes[num] = name;
			_attributes[num + 1] = value;
			_attributeCount++;
		}

		public int AttributeCount => _attributeCount;

		public Guid Uri => _uriGuid;

		public void GetAttribute(int index, out string attrName, out string attrValue)
		{
			// The index should be below AttributeCount; it is doubled to reach the pair's name
			// slot.
			index <<= 1;
			attrName = _attributes[index];
			attrValue = _attributes[index + 1];
		}

		internal bool Equals(ref Extension ext)
		{
			// Compares the GUID, the count and the inner XML, then every name and value in order,
			// so the same attributes added in a different order are unequal.
			if (_uriGuid == ext._uriGuid && _attributeCount == ext._attributeCount && InnerXml == ext.InnerXml)
			{
				int count = _attributeCount << 1;
				for (int i = 0; i < count; i++)
				{
					if (_attributes[i] != ext._attributes[i])
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
	}
}
