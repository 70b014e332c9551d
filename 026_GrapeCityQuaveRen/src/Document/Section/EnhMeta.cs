using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using DataDynamics.QuaveRen;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a scalable metafile that represents an image.
	/// </summary>
	public class EnhMeta : ResourcedCanvasItem
	{
		private uint reserved;

		private EnhMeta() : base(CanvasType.EnhMeta)
		{
		}
		internal EnhMeta(ResourceKey resource, float left, float top, float width, float height) : base(CanvasType.EnhMeta)
		{
			Resource = resource;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		internal override ResourcedCanvasItem Clone(ResourceManager resourceMgr)
		{
			return new EnhMeta(ResourceMgr.CloneResource(Resource, resourceMgr), _left, _top, _width, _height);
		}

		/// <exclude />
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"EnhMeta Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Size: {4} ResourceId: {5}",
				_left, _top, _width, _height, Size, Resource);
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static EnhMeta CreateRead(BinaryReader reader, short fileVersion, Page pageObj)
		{
			EnhMeta canvasItem = new EnhMeta {Page = pageObj};
		    canvasItem.Read(reader, fileVersion);
			return canvasItem;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				reader.ReadUInt16(); // reserved;
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				Size = (int)reader.ReadUInt32();
				reserved = reader.ReadUInt32(); // reserved;
			}
			else
			{
				//4-7: EMF Location Left
				_left = reader.ReadSingle();
				//8-11: EMF Location Top
				_top = reader.ReadSingle();
				//12-16: EMF Location Width
				_width = reader.ReadSingle();
				//17-21: EMF Location Height
				_height = reader.ReadSingle();

				if(fileVersion < 4)
				{
					Size = (int) reader.ReadUInt32();
				}
			}


			if (fileVersion < 4)
			{
				try
				{
					byte[] buffer = new byte[Size];
					Image metafile;
					try
					{
						//18-X: EMF Format
						buffer = reader.ReadBytes(Size);
						metafile = CreateMetafile(new MemoryStream(buffer));
						Resource = ResourceMgr.Add(metafile, ResourceStorageType.Managed);
						buffer = null;
					}
					catch (OverflowException)
					{
						//This is the case where we are reading a Muenich build 13 EMF image.
						//The 32-bit value there specifies the location in the file where the
						//image ends.  We can try to just calculate the size to pass to the 
						//memory stream.
						byte[] chunk = new byte[1024];

						int index = 0;	//index into our buffer
						while (index < Size)
						{
							int bytesRead = reader.BaseStream.Read(chunk, 0, Math.Min(1024, Size - index));	//get as much as we can
							if (bytesRead <= 0)
								break;
							Array.Copy(chunk, 0, buffer, index, bytesRead);	//copy it over												
							index+=bytesRead;						//increment the index
						}
						MemoryStream stream = new MemoryStream(buffer);
						metafile = CreateMetafile(stream);							//use this method to create the image.
						Resource = ResourceMgr.Add(metafile, ResourceStorageType.Managed);
						stream.Close();
					}
				}
				catch (OverflowException)
				{
				}
			}
			else
			{
				Resource = ResourceMgr.ReadResourceKey(reader);
			}
			if(fileVersion > 5)
			{
				Title = reader.ReadString();
				Desc = reader.ReadString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining),Obfuscation(Feature = "renaming", Exclude = true)]
		private static Image CreateMetafile(MemoryStream theMetaStream)
		{
			return new Metafile(theMetaStream);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			//4-7: EMF Location Left			
			//8-11: EMF Location Top
			//12-16: EMF Location Width			
			//17-21: EMF Location Height

			if (fileVersion < 3)
			{
				// reserved
				short res = 0;
				writer.Write(res);

				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
			}
			else
			{
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
			}

			if (fileVersion < 4)
			{
				using (SyncImage img = ResourceMgr.Get(Resource))
				{
					Image metafile = img.Image;
					if (metafile == null)
					{
						writer.Write(0);
						if (fileVersion < 3)
						{
							writer.Write(reserved);
						}
						return;
					}

					MemoryStream stream = ImageToStream(metafile);
					if (stream != null)
					{
						byte[] buffer = stream.ToArray();

						writer.Write(buffer.Length);

						if (fileVersion < 3)
						{
							writer.Write(reserved);
						}

						writer.Write(buffer);

						stream.Close();
					}
				}
			}
			else
			{
				ResourceMgr.WriteResourceKey(writer, Resource);
			}

			if(fileVersion > 5)
			{
				writer.Write(Title);
				writer.Write(Desc);
			}
			
		}
	}
}
