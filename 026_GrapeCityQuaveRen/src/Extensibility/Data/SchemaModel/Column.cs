/*
 * Schema column with a name, a CLR type and a primary-key flag, all fixed at construction. A null
 * name or type throws, but an empty name is accepted, unlike in DbName.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	[DebuggerDisplay(@"{Name}, DataType={DataType}{IsPrimaryKey ? "", IsPrimaryKey"" : """",nq}")]
	public sealed class Column
	{
		public Column(string name, Type dataType, bool isPrimaryKey)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (null == dataType)
				throw new ArgumentNullException("dataType");

			DataType = dataType;
			Name = name;
			IsPrimaryKey = isPrimaryKey;
		}

		public string Name { get; private set; }

		public Type DataType { get; private set; }

		public bool IsPrimaryKey { get; private set; }
	}
}
