using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Set the line spacing.
	/// </summary>
	public class SetLineSpacing : CanvasItem
	{
		#region Constructors/Finalizers

		internal SetLineSpacing(float lineSpacing) : base(CanvasType.SetLineSpacing)
		{
			this._lineSpacing = lineSpacing;
		}

		#endregion

		#region Private/public fields

		private float _lineSpacing;

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the <see cref="SetLineSpacing">SetLineSpacing</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="SetLineSpacing">SetLineSpacing</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SetLineSpacing(this._lineSpacing);
		}

		/// <summary>
		/// Returns a <see cref="System.String">String</see> that represents the line spacing for the
		/// <see cref="SetLineSpacing">SetLineSpacing</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "LineSpacing: {0}", this._lineSpacing);
		}

		/// <summary>
		/// Gets or sets the line spacing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LineSpacing
		{
			get { return _lineSpacing; }
			set { _lineSpacing = value; }
		}

        /// <summary>
        /// Create and read a new instance of the class.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="fileVersion"></param>
        /// <returns></returns>
		public static SetLineSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			var sc = new SetLineSpacing(0);
			sc.Read(reader, fileVersion);
			return sc;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._lineSpacing = reader.ReadSingle();
		}
		
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._lineSpacing);
		}
		#endregion
	}
}
