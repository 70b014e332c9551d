/*
 * Describes a record type as a name plus an ordered list of typed fields, and compares types by
 * value so ValueTable keeps one entry per distinct shape. ErrorType and ForWebImage build the two
 * shapes ValueTable uses.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class RecordType
	{
		/// <summary>
		/// Builds a new instance on every read; value equality still makes each instance equal to
		/// the others.
		/// </summary>
		public static RecordType ErrorType
		{
			get
			{
				RecordType type = new RecordType("_error");
				type.Fields.Add(new FieldDefinition("errorType", "i"));
				type.Fields.Add(new FieldDefinition("subType", "i"));
				return type;
			}
		}

		public string name;

		public System.Collections.Generic.List<FieldDefinition> Fields = new System.Collections.Generic.List<FieldDefinition>();

		public RecordType()
		{
		}

		public RecordType(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// The field list depends on the key. With Count 3, ImageSizing is preceded by ImageHeight
		/// when Min is set and followed by ImageWidth when Max is set; otherwise ImageSizing alone
		/// follows. Text is added when Label is set. ValueTable.AddImageRecord writes values in
		/// this same order.
		/// </summary>
		public static RecordType ForWebImage(RangeKey key)
		{
			RecordType type = new RecordType("_webimage");
			type.Fields.Add(new FieldDefinition("WebImageIdentifier", "i"));
			type.Fields.Add(new FieldDefinition("CalcOrigin", "i"));
			type.Fields.Add(new FieldDefinition("ComputedImage", "b"));
			bool flag = key.Count == 3;
			if (flag)
			{
				bool flag2 = key.Min != null;
				if (flag2)
				{
					type.Fields.Add(new FieldDefinition("ImageHeight", null));
				}
				type.Fields.Add(new FieldDefinition("ImageSizing", "i"));
				bool flag3 = key.Max != null;
				if (flag3)
				{
					type.Fields.Add(new FieldDefinition("ImageWidth", null));
				}
			}
			else
			{
				type.Fields.Add(new FieldDefinition("ImageSizing", "i"));
			}
			bool flag4 = key.Label != null;
			if (flag4)
			{
				type.Fields.Add(new FieldDefinition("Text", "s"));
			}
			return type;
		}

		/// <summary>
		/// Hashes the name, the field count and each field in order, consistent with Equals, which
		/// compares names and fields position by position.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;
			hash = hash * 23 + ((this.name != null) ? this.name.GetHashCode() : 0);
			hash = hash * 23 + this.Fields.Count;
			foreach (FieldDefinition field in this.Fields)
			{
				hash = hash * 23 + field.GetHashCode();
			}
			return hash;
		}

		public override bool Equals(object obj)
		{
			RecordType other = obj as RecordType;
			bool flag = other != null && System.String.Equals(this.name, other.name) && this.Fields.Count == other.Fields.Count;
			if (flag)
			{
				for (int i = 0; i < this.Fields.Count; i++)
				{
					bool flag2 = !this.Fields[i].Equals(other.Fields[i]);
					if (flag2)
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
