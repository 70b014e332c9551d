using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords
{
	/// <summary>
	/// The ids of the shape properties of the Office drawing records (the property table of a
	/// shape's OPT record) that the shapes of the 97-2003 format write.
	/// </summary>
	internal enum PropertyType : ushort
	{
		FillStyleColor = 0x0181,
		FillStyleOpacity = 0x0182,
		FillStyleBooleanProperties = 0x01BF,
		LineStyleColor = 0x01C0,
		LineStyleOpacity = 0x01C1,
		LineStyleBooleanProperties = 0x01FF,
	}

	/// <summary>A property table of the Office drawing records: a list of property ids with their values.</summary>
	internal abstract class PropertyTableBase
	{
		/// <summary>One property of a table: its id and its 32-bit value.</summary>
		internal sealed class PropertyValue
		{
			private readonly PropertyType _propertyType;
			private readonly uint _value;

			internal PropertyValue(PropertyType propertyType, uint value)
			{
				_propertyType = propertyType;
				_value = value;
			}

			internal PropertyType PropertyType { get { return _propertyType; } }

			internal uint Value { get { return _value; } }
		}
	}
}
