using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Extension is a canvas item that can be used to identify an unknown item in a <see cref="Page">Page</see>
	/// </summary>
    internal class Extension : CanvasItem
	{
		#region Constructor

		internal Extension() : base(CanvasType.Extension)
		{
		}

		#endregion

		#region Public/private

		/// <summary>
		/// Clone the item into a new <see cref="Extension">Extension</see> instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new Extension();
		}

		/// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Extension");
		}

		/// <summary>
		/// Creates a new anc reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.Extension"/> class
		/// </summary>
		/// <param name="reader">An instance of the BinaryReader.</param>
		/// <param name="fileVersion">Represents the version of the CanvasItem.</param>
		/// <returns>A new and reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.Extension"/> class</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Extension CreateRead(BinaryReader reader, short fileVersion)
		{
			var extension = new Extension();
			extension.Read(reader, fileVersion);
			return extension;
		}

		/// <summary>
		/// Provides an alternate means to initialize attributes of an instance of
		/// the <see cref="T:GrapeCity.QuaveRen.Document.Section.Extension"/> class.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			_size = reader.ReadUInt16();
		}

		
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(_size);
		}

		#endregion

		#region Fields

		private ushort _size;

		#endregion
	}
}
