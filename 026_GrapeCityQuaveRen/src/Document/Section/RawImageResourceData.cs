using DataDynamics.QuaveRen;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a User-defined internal structure that can be serialized\deserialized.
	/// The structure holds any image in a raw format (EnhMetafile or binary stream )
	/// and all information required to restore the original image from the raw data.
	/// </summary>
	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RawImageResourceData
    {
        public readonly string AssemblyName;
        public readonly string TypeName;
        public readonly object Data;
        private readonly Guid _imageFormatGuid;

        private const string MetafileTypeName = "System.Drawing.Imaging.Metafile";
        private const string BitmapTypeName = "System.Drawing.Bitmap";

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="assemblyName">Assembly name.</param>
        /// <param name="typeName">Type name.</param>
        /// <param name="imageFormatGUID">Image format GUID.</param>
        /// <param name="data">Image serialized into the structure.</param>
        public RawImageResourceData(string assemblyName, string typeName, Guid imageFormatGUID, object data)
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
            this.Data = data;
            _imageFormatGuid = imageFormatGUID;
        }

        public bool IsMetafile
        {
            get { return TypeName.Equals(MetafileTypeName); }
        }

        public byte[] ToBytes()
        {
            using (MemoryStream outData = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(outData, System.Text.Encoding.Unicode))
                {
                    Write(writer);
                    return outData.ToArray();
                }
            }
        }

        public Image CreateImage()
        {



            if (TypeName.Equals(MetafileTypeName))
            {
                MemoryStream stream = new MemoryStream((byte[])Data);
                Image img = Image.FromStream(stream);

                return img;
            }

            if (TypeName.Equals(BitmapTypeName))

            {
                // Create from bitmap buffer
                return (Image)TypeDescriptor.GetConverter(typeof(Bitmap)).ConvertFrom(Data);

            }

            // Convert using type converter
            Assembly assembly = Assembly.Load(AssemblyName);
            Type converterType = assembly.GetType(TypeName);
            if (converterType == null || !typeof(Image).IsAssignableFrom(converterType))
            {
                throw new Exception("Invalid typeName");
            }

            return (Image)TypeDescriptor.GetConverter(converterType).ConvertFrom(Data);
        }


        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(BinaryWriter writer)
        {
            writer.Write(AssemblyName);
            writer.Write(TypeName);

            // The Metafile class is separated as a special case because it can have an associated image type.
            // Other classes are written in a more generic way.
            if (TypeName.CompareTo(MetafileTypeName) == 0)
            {

                DDGuid.Save(writer, _imageFormatGuid);
                WriteArray(writer, (byte[])Data);

            }
            else
            {

                WriteData(writer, Data);
            }
        }


        /// <summary>
        /// Converts an image to a raw structure that can be easily serialized.
        /// </summary>
        /// <param name="image">Image to be serialized.</param>
        /// <returns>Raw structure containing all fields required for serialization and restoration of the image.</returns>
        public static RawImageResourceData FromImage(Image image)
        {

            Type type = image.GetType();
            string assemblyName = type.Assembly.FullName;
            string typeName = type.FullName;
            object data = null;
            Guid imageFormatGUID = Guid.Empty;

            TypeConverter converter = TypeDescriptor.GetConverter(type);

            if (converter == null)
            {
                throw new Exception("No converter for " + typeName);

            }

            // The Metafile is separated as a special case, because it can have an associated image type.
            // Other classes are written in a more generic way.
            if (typeName.CompareTo(MetafileTypeName) == 0)
            {
                imageFormatGUID = image.RawFormat.Guid;
                using (MemoryStream stream = CanvasItem.ImageToStream(image))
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
                throw new Exception(String.Format("No applicable conversion for {0}",
                                                          type.FullName));
            }
            return new RawImageResourceData(assemblyName, typeName, imageFormatGUID, data);
        }

        /// <summary>
        /// Converts the raw image structure back to an image.
        /// </summary>
        /// <param name="reader">Reader used to read the structure from a stream.</param>
        /// <returns>New created raw structure. The image can be obtained by using the CreateImage method.</returns>
        public static RawImageResourceData FromStream(BinaryReader reader)
        {
            string assemblyName = reader.ReadString();
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new Exception("Invalid assemblyName");
            }

            string typeName = reader.ReadString();
            if (string.IsNullOrEmpty(typeName))
            {
                throw new Exception("Invalid typeName");
            }

            object data;
            Guid imageFormatGUID = Guid.Empty;

            // The Metafile is separated as a special case, because it can have an associated image type.
            // Other classes are written in a more generic way.
            if (typeName.Equals(MetafileTypeName))
            {
                imageFormatGUID = DDGuid.Load(reader);
                data = ReadArray(reader);

            }
            else
            {
                data = ReadData(reader);

            }

            return new RawImageResourceData(assemblyName, typeName, imageFormatGUID, data);
        }

        private static void WriteArray(BinaryWriter writer, byte[] array)
        {
            writer.Write(array.Length);
            writer.Write(array);
        }

        private static byte[] ReadArray(BinaryReader reader)
        {
            return reader.ReadBytes(reader.ReadInt32());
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
                default:
                    throw new ArgumentException("Unknown type of persistance:" + type);
            }
        }

        private static void WriteData(BinaryWriter writer, object data)
        {
            if (data is byte[])
            {
                writer.Write(1);
                WriteArray(writer, (byte[])data);
            }
            else if (data is string)
            {
                writer.Write(0);
                writer.Write((string)data);
            }
            else
            {
                writer.Write(-1);
                throw new System.ApplicationException("Couldn't persist this resource");
            }
        }
    }
}
