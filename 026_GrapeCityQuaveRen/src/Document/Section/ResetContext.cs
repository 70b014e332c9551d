using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// CanvasItem that represents the mark of when the context of a report item is reset.
	/// </summary>
	public class ResetContext : CanvasItem
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the ResetContext class.
		/// </summary>
		internal ResetContext() : base(CanvasType.ResetContext)
		{
		}

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the item into a new <see cref="ResetContext">ResetContext</see> instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new ResetContext();
		}

		/// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		public override string ToString()
		{
			return string.Format("ResetContext");
		}

		/// <summary>
		/// Creates a new anc reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.ResetContext"/> class
		/// </summary>
		/// <param name="reader">An instance of the BinaryReader.</param>
		/// <param name="fileVersion">Represents the version of the CanvasItem.</param>
		/// <returns>A new and reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.ResetContext"/> class</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ResetContext CreateRead(BinaryReader reader, short fileVersion)
		{
            return new ResetContext();
		}

		/// <summary>
		/// Provides an alternate means to initialize attributes of an instance of
		/// the <see cref="T:GrapeCity.QuaveRen.Document.Section.ResetContext"/> class.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}

		#endregion
	}
}
