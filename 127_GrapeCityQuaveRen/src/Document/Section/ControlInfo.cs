using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class ControlInfo : CanvasItem
	{
		private ControlType type = ControlType.Label;
		private RectangleF bounds = RectangleF.Empty;
		private string name = String.Empty;

		/// <summary>
		/// Creates a new ControlInfo
		/// </summary>
		internal ControlInfo() : base(CanvasType.ControlInfo) { }

		/// <summary>
		/// Creates a new ControlInfo
		/// </summary>
		internal ControlInfo(ControlType type, string name, RectangleF bounds) : base(CanvasType.ControlInfo)
		{
			this.type = type;
			this.bounds = bounds;
			this.name = name;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ControlType ControlType => type;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name => name;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds => bounds;
		/// <summary>
		/// Makes a clone from the item.
		/// </summary>
		/// <returns>A clone from the item.</returns>
		override public CanvasItem Clone()
		{
			return new ControlInfo(this.type, this.name, this.bounds);
		}

		/// <summary>
		/// Returns the info for the control.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} Control Type: {1} Name: {2}", base.ToString(), this.type.ToString(), this.name);
		}

		internal static ControlInfo CreateRead(BinaryReader reader, short fileVersion)
		{
			var retVal = new ControlInfo();
			retVal.Read(reader, fileVersion);
			return retVal;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this.type = (ControlType)reader.ReadInt16();
			this.name = reader.ReadString();
			this.bounds.X = reader.ReadSingle();
			this.bounds.Y = reader.ReadSingle();
			this.bounds.Width = reader.ReadSingle();
			this.bounds.Height = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write((short)this.type);
			writer.Write(this.name);
			writer.Write(this.bounds.X);
			writer.Write(this.bounds.Y);
			writer.Write(this.bounds.Width);
			writer.Write(this.bounds.Height);
		}
	}

	public class ControlInfoEnd : CanvasItem
	{
		/// <summary>
		/// Creates a new ControlInfoEnd object.
		/// </summary>
		internal ControlInfoEnd() : base(CanvasType.ControlInfoEnd) { }
		/// <summary>
		/// Makes a clone from the item.
		/// </summary>
		/// <returns>A clone from the item.</returns>
		override public CanvasItem Clone()
		{
			return new ControlInfoEnd();
		}

		/// <summary>
		/// Returns the end info for the control.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}", base.ToString());
		}

		internal static ControlInfoEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new ControlInfoEnd();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}
	}

	public class SectionInfoEnd : CanvasItem
	{
		/// <summary>
		/// Creates a new SectionInfoEnd
		/// </summary>
		internal SectionInfoEnd() : base(CanvasType.SectionInfoEnd) { }

		/// <summary>
		/// Makes a clone from the item.
		/// </summary>
		/// <returns>A clone from the item.</returns>
		override public CanvasItem Clone()
		{
			return new SectionInfoEnd();
		}
		/// <summary>
		/// Returns the end info for the section.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}", base.ToString());
		}
		internal static SectionInfoEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new SectionInfoEnd();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}

	}
	public class SectionInfo : CanvasItem
	{
		private string name = String.Empty;
		private SectionType type = SectionType.Detail;
		internal SectionInfo() : base(CanvasType.SectionInfo) { }

		internal SectionInfo(SectionType type, string name) : base(CanvasType.SectionInfo)
		{
			this.name = String.Empty;
			this.type = SectionType.Detail;
			this.type = type;
			this.name = name;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public SectionType SectionType => type;


		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name => name;

		/// <summary>
		/// Makes a clone from the item.
		/// </summary>
		/// <returns>A clone from the item.</returns>
		override public CanvasItem Clone()
		{
			return new SectionInfo(type, name);
		}

		/// <summary>
		/// Returns the info for the section.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} Section Type: {1}", base.ToString(), this.type.ToString());
		}
		internal static SectionInfo CreateRead(BinaryReader reader, short fileVersion)
		{
			var retVal = new SectionInfo();
			retVal.Read(reader, fileVersion);
			return retVal;
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this.type = (SectionType)reader.ReadInt16();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write((short)this.type);
		}
	}

	/// <summary>
	/// Provides methods to (de)serialize image.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class RawImageResourceData
	{
		/// <summary>
		/// Name of assembly that contains type of the image
		/// </summary>
		public readonly string AssemblyName;

		/// <summary>
		/// Type of the image.
		/// </summary>
		public readonly string TypeName;

		/// <summary>
		/// Serialized image. Can be either array of bytes or string.
		/// </summary>
		public readonly object Data;

		private readonly Guid _imageFormatGuid;

		private const string MetafileTypeName = "System.Drawing.Imaging.Metafile";
		private const string BitmapTypeName = "System.Drawing.Bitmap";

		/// <summary>
		/// Initializes a new instance of the <see cref="RawImageResourceData"/> class.
		/// </summary>
		/// <param name="assemblyName">Name of assembly that contains type of the image.</param>
		/// <param name="typeName">Type of the image.</param>
		/// <param name="imageFormatGUID">Format of the image.</param>
		/// <param name="data">Serialized image.</param>
		public RawImageResourceData(string assemblyName, string typeName, Guid imageFormatGUID, object data)
		{
			this.AssemblyName = assemblyName;
			this.TypeName = typeName;
			this.Data = data;
			_imageFormatGuid = imageFormatGUID;
		}

		/// <summary>
		/// Indicates whether type of the image is <c>"System.Drawing.Imaging.Metafile"</c>.
		/// </summary>
		public bool IsMetafile => TypeName.Equals(MetafileTypeName);

		/// <summary>
		/// Converts this instance to array of bytes.
		/// </summary>
		public byte[] ToBytes()
		{
			using (var mem = new MemoryStream())
			{
				using (var writer = new BinaryWriter(mem, System.Text.Encoding.Unicode))
				{
					Write(writer);
					return mem.ToArray();
				}
			}
		}

		/// <summary>
		/// Creates an instance of <see cref="Image"/> class based on data
		/// contained in this instance.
		/// </summary>
		/// <returns>A <see cref="Image"/> object.</returns>
		public Image CreateImage()
		{
			Image image;
			if (TypeName.Equals(MetafileTypeName))
			{
				image = Image.FromStream(new MemoryStream((byte[])Data));
			}
			else if (TypeName.Equals(BitmapTypeName))
			{
				image = (Image)TypeDescriptor.GetConverter(typeof(Bitmap)).ConvertFrom(Data);
			}
			else
			{
				var loadedAssembly = System.Reflection.Assembly.Load(this.AssemblyName);
				var type = loadedAssembly.GetType(this.TypeName);
				image = (Image)TypeDescriptor.GetConverter(type).ConvertFrom(Data);
			}

			return image;
		}

		/// <summary>
		/// Writes data contained in this instance to <paramref name="writer"/>.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			writer.Write(this.AssemblyName);
			writer.Write(this.TypeName);
			if (this.TypeName.CompareTo(MetafileTypeName) == 0)
			{
				GuidSerializer.Save(writer, this._imageFormatGuid);
				WriteArray(writer, (byte[])this.Data);
			}
			else
			{
				WriteData(writer, this.Data);
			}
		}

		/// <summary>
		/// Reads a new instance of <see cref="RawImageResourceData"/> class from given <paramref name="reader"/>.
		/// </summary>
		/// <param name="reader">A place to read data from.</param>
		/// <returns>Read instance of <see cref="RawImageResourceData"/> class.</returns>
		public static RawImageResourceData FromStream(BinaryReader reader)
		{
			var assemblyName = reader.ReadString();
			if (string.IsNullOrEmpty(assemblyName))
			{
				throw new Exception("Invalid assemblyName");
			}
			var type = reader.ReadString();
			if (string.IsNullOrEmpty(type))
			{
				throw new Exception("Invalid typeName");
			}
			object data;
			Guid guid = Guid.Empty;
			if (type.Equals(MetafileTypeName))
			{
				guid = GuidSerializer.Load(reader);
				data = ReadArray(reader);
			}
			else
			{
				data = ReadData(reader);
			}
			var imgData = new RawImageResourceData(assemblyName, type, guid, data);
			return imgData;
		}

		/// <summary>
		/// Reads a new instance of <see cref="RawImageResourceData"/> class from given <paramref name="image"/>.
		/// </summary>
		/// <param name="image">Image to read data from.</param>
		/// <returns>Read instance of <see cref="RawImageResourceData"/> class.</returns>
		public static RawImageResourceData FromImage(Image image)
		{
			var t = image.GetType();

			// имя сборки
			string assemblyName = t.Assembly.FullName;

			// имя типа
			string tn = t.FullName;

			object data = null;
			Guid guid = Guid.Empty;

			TypeConverter converter = TypeDescriptor.GetConverter(t);
			if (converter == null)
			{
				throw new Exception("No converter for " + tn);
			}

			if (tn.CompareTo(MetafileTypeName) == 0)
			{
				guid = image.RawFormat.Guid;

				using (var stream = CanvasItem.ImageToStream(image))
				{
					data = stream.ToArray();
				}
			}
			else if (converter.CanConvertTo(typeof(byte[])))
			{
				data = converter.ConvertTo(image, typeof(byte[]));
			}
			else if (converter.CanConvertTo(typeof(string)))
			{
				data = converter.ConvertToString(image);
			}

			if (data == null)
			{
				throw new Exception(string.Format("No applicable conversion for {0}", t.FullName));
			}

			return new RawImageResourceData(assemblyName, tn, guid, data);
		}

		private static void WriteArray(BinaryWriter writer, byte[] array)
		{
			writer.Write(array.Length);
			writer.Write(array);
		}

		private static byte[] ReadArray(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			return reader.ReadBytes(length);
		}

		private static object ReadData(BinaryReader reader)
		{
			int type = reader.ReadInt32();
			switch (type)
			{
			case -1:
				return null;
			case 0:
				return reader.ReadString();
			case 1:
				return ReadArray(reader);
			}
			throw new ArgumentException("Unknown type of persistance:" + type.ToString());
		}

		private static void WriteData(BinaryWriter writer, object data)
		{
			var bytes = data as byte[];
			if (bytes != null)
			{
				writer.Write(1);
				WriteArray(writer, (byte[])data);
				return;
			}
			else if (data is string)
			{
				writer.Write(0);
				writer.Write((string)data);
				return;
			}
			else
			{
				writer.Write(-1);
			}
			throw new ApplicationException("Couldn't persist this resource");
		}
	}
}
