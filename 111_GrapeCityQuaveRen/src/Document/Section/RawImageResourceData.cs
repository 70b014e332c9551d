/*
 * Turns an Image into a type-tagged raw form and back. FromImage records the image's assembly and
 * type names plus its data, encoded by an IImagePersistenceService when one is given, otherwise by
 * the type's TypeConverter. Write and ToBytes send this form through a BinaryWriter, FromStream
 * reads it in the same field order, and CreateImage rebuilds the Image. Metafiles are stored as a
 * format GUID followed by raw bytes; every other type stores a tag saying whether Data is a string
 * or a byte array.
 */
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Utility;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Text;

namespace GrapeCity.QuaveRen.Document.Section
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class RawImageResourceData
	{
		public readonly string AssemblyName;

		public readonly string TypeName;

		public readonly object Data;

		/// <summary>
		/// The metafile raw-format GUID; it stays Guid.Empty for other types and is serialized only
		/// for metafiles.
		/// </summary>
		private readonly Guid _imageFormatGuid;

		private const string MetafileTypeName = "System.Drawing.Imaging.Metafile";

		private const string BitmapTypeName = "System.Drawing.Bitmap";

		/// <summary>
		/// Leading byte patterns checked against service-encoded metafile bytes; only each
		/// pattern's four bytes are compared.
		/// </summary>
		private static readonly byte[][] MetafileHeaders = new byte[][]
		{
			new byte[4] { 1, 0, 9, 0 },
			new byte[4] { 2, 0, 9, 0 },
			new byte[4] { 215, 205, 198, 154 },
			new byte[4] { 1, 0, 0, 0 }
		};

		public bool IsMetafile => TypeName.Equals("System.Drawing.Imaging.Metafile");

		public RawImageResourceData(string assemblyName, string typeName, Guid imageFormatGUID, object data)
		{
			AssemblyName = assemblyName;
			TypeName = typeName;
			Data = data;
			_imageFormatGuid = imageFormatGUID;
		}

		public byte[] ToBytes()
		{
			using MemoryStream memoryStream = new MemoryStream();
			using BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.Unicode);
			Write(writer);
			return memoryStream.ToArray();
		}

		public Image CreateImage(IImagePersistenceService imageService = null)
		{
			// A service is used only when Data is a byte array; otherwise decoding goes by type
			// name.
			if (imageService == null || !(Data is byte[] data))
			{
				if (!TypeName.Equals("System.Drawing.Imaging.Metafile"))
				{
					if (TypeName.Equals("System.Drawing.Bitmap"))
					{
						return (Image)TypeDescriptor.GetConverter(typeof(Bitmap)).ConvertFrom(Data);
					}
					// Other types are loaded by reflection from the stored assembly name and
					// rejected unless they derive from Image.
					Type imageType = Assembly.Load(AssemblyName).GetType(TypeName);
					if (imageType == null || !typeof(Image).IsAssignableFrom(imageType))
					{
						throw new Exception("Invalid typeName");
					}
					return (Image)TypeDescriptor.GetConverter(imageType).ConvertFrom(Data);
				}
				// Metafile Data is cast to byte[], so string data here throws
				// InvalidCastException.
				return ImageUtils.FromStream(new MemoryStream((byte[])Data));
			}
			return imageService.ImageFromStream(new MemoryStream(data));
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(AssemblyName);
			writer.Write(TypeName);
			// The layout is assembly name, type name, then either a GUID plus length-prefixed
			// bytes for metafiles or a tagged value from WriteData.
			if (TypeName.CompareTo("System.Drawing.Imaging.Metafile") == 0)
			{
				GuidSerializer.Save(writer, _imageFormatGuid);
				WriteArray(writer, (byte[])Data);
			}
			else
			{
				WriteData(writer, Data);
			}
		}

		public static RawImageResourceData FromStream(BinaryReader reader)
		{
			string text = reader.ReadString();
			// Empty names throw at once, before any data is read.
			if (string.IsNullOrEmpty(text))
			{
				throw new Exception("Invalid assemblyName");
			}
			string text2 = reader.ReadString();
			if (string.IsNullOrEmpty(text2))
			{
				throw new Exception("Invalid typeName");
			}
			object data;
			Guid imageFormatGUID = Guid.Empty;
			// This branch mirrors Write, so the GUID is read only for metafiles; other types keep
			// Guid.Empty.
			if (text2.Equals("System.Drawing.Imaging.Metafile"))
			{
				imageFormatGUID = GuidSerializer.Load(reader);
				data = ReadArray(reader);
			}
			else
			{
				data = ReadData(reader);
			}
			return new RawImageResourceData(text, text2, imageFormatGUID, data);
		}

		public static RawImageResourceData FromImage(Image image, IImagePersistenceService imageService = null)
		{
			Type type = image.GetType();
			string assemblyName = type.Assembly.FullName;
			string typeName = type.FullName;
			object obj = null;
			Guid empty = Guid.Empty;
			bool flag = typeName.Equals("System.Drawing.Imaging.Metafile");
			if (flag)
			{
				empty = image.RawFormat.Guid;
			}
			if (imageService != null)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// The service encodes the image in its own raw format.
					imageService.ImageToStream(image, image.RawFormat, memoryStream);
					byte[] array = (byte[])(obj = memoryStream.ToArray());
					// If the encoded bytes start with none of the MetafileHeaders patterns, the
					// entry is relabelled as a Bitmap and the GUID cleared, so CreateImage later
					// takes the Bitmap path.
					if (flag)
					{
						flag = false;
						for (int i = 0; i < MetafileHeaders.Length; i++)
						{
							byte[] array2 = MetafileHeaders[i];
							bool flag2 = true;
							for (int j = 0; j < array2.Length; j++)
							{
								if (array2[j] != array[j])
								{
									flag2 = false;
									break;
								}
							}
							if (flag2)
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							typeName = "System.Drawing.Bitmap";
							empty = Guid.Empty;
						}
					}
				}
			}
			else
			{
				// Without a service, byte[] conversion is preferred and string conversion is the
				// fallback; if neither applies, obj stays null and the exception below is thrown.
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if (converter == null)
				{
					throw new Exception("No converter for " + typeName);
				}
				if (converter.CanConvertTo(typeof(byte[])))
				{
					obj = converter.ConvertTo(image, typeof(byte[]));
				}
				else if (converter.CanConvertTo(typeof(string)))
				{
					obj = converter.ConvertToString(image);
				}
			}
			if (obj == null)
			{
				throw new Exception($"No applicable conversion for {type.FullName}");
			}
			return new RawImageResourceData(assemblyName, typeName, empty, obj);
		}

		private static void WriteArray(BinaryWriter writer, byte[] array)
		{
			writer.Write(array.Length);
			writer.Write(array);
		}

		private static byte[] ReadArray(BinaryReader reader)
		{
			// Reads an Int32 length and then that many bytes; ReadBytes returns fewer bytes if the
			// stream ends early.
			return reader.ReadBytes(reader.ReadInt32());
		}

		private static object ReadData(BinaryReader reader)
		{
			// Tags are -1 for null, 0 for a string and 1 for a byte array; any other value throws.
			int num = reader.ReadInt32();
			switch (num)
			{
			case -1:
				return null;
			case 0:
				return reader.ReadString();
			case 1:
				return ReadArray(reader);
			default:
				throw new ArgumentException("Unknown type of persistance:" + num);
			}
		}

		private static void WriteData(BinaryWriter writer, object data)
		{
			// Each payload is preceded by the tag ReadData expects.
			if (data is byte[] array)
			{
				writer.Write(1);
				WriteArray(writer, (byte[])data);
				return;
			}
			if (data is string value)
			{
				writer.Write(0);
				writer.Write(value);
				return;
			}
			// Any other value, null included, writes the -1 tag and then throws
			// ApplicationException.
			writer.Write(-1);
			throw new ApplicationException("Couldn't persist this resource");
		}
	}
}
