namespace Infragistics.Documents.Core.StructuredStorage
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using OpenMcdf;

	/// <summary>
	/// The files (streams) of a compound document: those added are written into it when the
	/// manager is disposed; those of a loaded document are read by name.
	/// </summary>
	internal sealed class StructuredStorageManager : IDisposable
	{
		private readonly RootStorage _root;
		private readonly List<KeyValuePair<string, MemoryStream>> _addedFiles = new List<KeyValuePair<string, MemoryStream>>();

		private StructuredStorageManager(RootStorage root)
		{
			_root = root;
		}

		/// <summary>A new compound document written into the stream, which stays open.</summary>
		internal static StructuredStorageManager Create(Stream stream)
		{
			return new StructuredStorageManager(RootStorage.Create(stream, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen));
		}

		internal static StructuredStorageManager Open(Stream stream)
		{
			return new StructuredStorageManager(RootStorage.Open(stream, StorageModeFlags.LeaveOpen));
		}

		/// <summary>A stream that becomes the file of the name when the manager is disposed.</summary>
		internal Stream AddFile(string name)
		{
			MemoryStream data = new MemoryStream();
			_addedFiles.Add(new KeyValuePair<string, MemoryStream>(name, data));
			return data;
		}

		/// <summary>The data of the file of the name, or null where the document has none.</summary>
		internal Stream OpenFile(string name)
		{
			CfbStream stream;
			if (!_root.TryOpenStream(name, out stream))
				return null;

			MemoryStream data = new MemoryStream();
			using (stream)
				stream.CopyTo(data);
			data.Position = 0;
			return data;
		}

		public void Dispose()
		{
			foreach (KeyValuePair<string, MemoryStream> file in _addedFiles)
			{
				using (CfbStream stream = _root.CreateStream(file.Key))
					file.Value.WriteTo(stream);
			}
			_addedFiles.Clear();
			_root.Dispose();
		}
	}
}

namespace Infragistics.Documents.Core.StructuredStorage.FileTypes
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	/// <summary>The properties of the "\u0005SummaryInformation" file, by their identifiers.</summary>
	internal enum SummaryPropertyType : uint
	{
		Title = 2,
		Subject = 3,
		Author = 4,
		Keywords = 5,
		Comments = 6,
	}

	/// <summary>The properties of the "\u0005DocumentSummaryInformation" file, by their identifiers.</summary>
	internal enum DocumentSummaryPropertyType : uint
	{
		Category = 2,
		Manager = 14,
		Company = 15,
		Status = 27,
	}

	/// <summary>Properties by key; a property that is not set reads as null.</summary>
	internal sealed class PropertyCollection<TKey>
	{
		private readonly Dictionary<TKey, object> _values = new Dictionary<TKey, object>();

		public object this[TKey key]
		{
			get
			{
				object value;
				_values.TryGetValue(key, out value);
				return value;
			}
			set
			{
				if (value == null)
					_values.Remove(key);
				else
					_values[key] = value;
			}
		}

		internal IEnumerable<KeyValuePair<TKey, object>> Items { get { return _values; } }
	}

	/// <summary>
	/// A property set stream (one property set of text properties) as Office keeps document
	/// properties in compound documents: a header with the format id of the set, then the set's
	/// size, its property identifiers with their offsets, and the values. Text is written as
	/// UTF-16 under the code page 1200.
	/// </summary>
	internal abstract class PropertySetFile<TKey>
	{
		private const uint CodePagePropertyId = 1;
		private const ushort VT_I2 = 0x0002, VT_LPSTR = 0x001E, VT_LPWSTR = 0x001F;
		private const int UnicodeCodePage = 1200;

		private readonly PropertyCollection<TKey> _properties = new PropertyCollection<TKey>();

		internal PropertyCollection<TKey> Properties { get { return _properties; } }

		protected abstract Guid FormatId { get; }

		protected abstract TKey GetKey(uint propertyId);

		protected abstract uint GetPropertyId(TKey key);

		internal void Save(Stream stream)
		{
			List<KeyValuePair<uint, byte[]>> values = new List<KeyValuePair<uint, byte[]>>();
			values.Add(new KeyValuePair<uint, byte[]>(CodePagePropertyId, new byte[] { (byte)VT_I2, 0, 0, 0, UnicodeCodePage & 0xFF, UnicodeCodePage >> 8, 0, 0 }));
			foreach (KeyValuePair<TKey, object> item in _properties.Items)
			{
				byte[] text = Encoding.Unicode.GetBytes(item.Value.ToString() + "\0");
				MemoryStream value = new MemoryStream();
				BinaryWriter valueWriter = new BinaryWriter(value);
				valueWriter.Write((uint)VT_LPSTR);
				valueWriter.Write((uint)text.Length);
				valueWriter.Write(text);
				while (value.Length % 4 != 0)
					valueWriter.Write((byte)0);
				values.Add(new KeyValuePair<uint, byte[]>(GetPropertyId(item.Key), value.ToArray()));
			}

			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((ushort)0xFFFE);
			writer.Write((ushort)0);
			writer.Write((uint)0x00020006);
			writer.Write(new byte[16]);
			writer.Write((uint)1);
			writer.Write(this.FormatId.ToByteArray());
			writer.Write((uint)48);

			int offset = 8 + values.Count * 8;
			int size = offset;
			foreach (KeyValuePair<uint, byte[]> value in values)
				size += value.Value.Length;

			writer.Write((uint)size);
			writer.Write((uint)values.Count);
			foreach (KeyValuePair<uint, byte[]> value in values)
			{
				writer.Write(value.Key);
				writer.Write((uint)offset);
				offset += value.Value.Length;
			}
			foreach (KeyValuePair<uint, byte[]> value in values)
				writer.Write(value.Value);
			writer.Flush();
		}

		/// <summary>Reads the text properties of the first property set; others are skipped.</summary>
		protected void Load(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			stream.Position = 24;
			if (reader.ReadUInt32() == 0)
				return;

			stream.Position = 44;
			long setStart = reader.ReadUInt32();
			stream.Position = setStart + 4;
			int count = (int)reader.ReadUInt32();

			List<KeyValuePair<uint, uint>> offsets = new List<KeyValuePair<uint, uint>>();
			for (int i = 0; i < count; i++)
				offsets.Add(new KeyValuePair<uint, uint>(reader.ReadUInt32(), reader.ReadUInt32()));

			Encoding encoding = Encoding.Unicode;
			foreach (KeyValuePair<uint, uint> entry in offsets)
			{
				if (entry.Key != CodePagePropertyId)
					continue;
				stream.Position = setStart + entry.Value;
				if (reader.ReadUInt16() == VT_I2)
				{
					reader.ReadUInt16();
					int codePage = reader.ReadUInt16();
					encoding = codePage == UnicodeCodePage ? Encoding.Unicode : Encoding.GetEncoding(codePage);
				}
			}

			foreach (KeyValuePair<uint, uint> entry in offsets)
			{
				stream.Position = setStart + entry.Value;
				ushort type = reader.ReadUInt16();
				reader.ReadUInt16();
				if (type != VT_LPSTR && type != VT_LPWSTR)
					continue;

				int length = (int)reader.ReadUInt32();
				string text = type == VT_LPWSTR
					? Encoding.Unicode.GetString(reader.ReadBytes(length * 2))
					: encoding.GetString(reader.ReadBytes(length));
				_properties[GetKey(entry.Key)] = text.TrimEnd('\0');
			}
		}
	}

	internal sealed class SummaryInformation : PropertySetFile<SummaryPropertyType>
	{
		internal SummaryInformation()
		{
		}

		internal SummaryInformation(Stream stream)
		{
			if (stream != null)
				this.Load(stream);
		}

		protected override Guid FormatId { get { return new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9"); } }

		protected override SummaryPropertyType GetKey(uint propertyId) { return (SummaryPropertyType)propertyId; }

		protected override uint GetPropertyId(SummaryPropertyType key) { return (uint)key; }
	}

	internal sealed class DocumentSummaryInformation : PropertySetFile<DocumentSummaryPropertyType>
	{
		internal DocumentSummaryInformation()
		{
		}

		internal DocumentSummaryInformation(Stream stream)
		{
			if (stream != null)
				this.Load(stream);
		}

		protected override Guid FormatId { get { return new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE"); } }

		protected override DocumentSummaryPropertyType GetKey(uint propertyId) { return (DocumentSummaryPropertyType)propertyId; }

		protected override uint GetPropertyId(DocumentSummaryPropertyType key) { return (uint)key; }
	}
}
