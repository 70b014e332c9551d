using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// SetPadding is a <see cref="CanvasItem">canvasItem</see>. 
	/// </summary>
	public class SetPadding : CanvasItem
	{
        #region Proneties/private

        private PaddingEx _padding = PaddingEx.Empty;
        /// <summary>
        /// Get or set the SetPadding's padding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public PaddingEx Padding { get { return _padding; } set { _padding = value; } }
		#endregion
		
		#region Constructors/Finalizers

		internal SetPadding(PaddingEx padding) : base(CanvasType.SetPadding)
		{
			this._padding = padding;
		}

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the <see cref="SetPadding">SetPadding</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="SetPadding">SetPadding</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SetPadding(this._padding);
		}

		/// <summary>
		/// Returns a <see cref="System.String">String</see> that represents the current <see cref="PaddingEx">Padding</see> for this <see cref="SetPadding">SetPadding</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "SetPadding: {0}", this._padding);
		}

		/// <summary>
		/// Creates and reads an instance for the class from a BinaryReader.
		/// </summary>
        /// <param name="reader">An instance of the BinaryReader</param>
        /// <param name="fileVersion">Represents the version of the CanvasItem.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static SetPadding CreateRead(BinaryReader reader, short fileVersion)
		{
			var sp = new SetPadding(PaddingEx.Empty);
			sp.Read(reader, fileVersion);
			return sp;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			int left = reader.ReadInt32();
			int top = reader.ReadInt32();
			int right = reader.ReadInt32();
			int bottom = reader.ReadInt32();
			this._padding = new PaddingEx(left, top, right, bottom);
		}

		
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			//write the polymorphic data to the file
			base.Write(writer, fileVersion);
			writer.Write(this._padding.Left);
			writer.Write(this._padding.Top);
			writer.Write(this._padding.Right);
			writer.Write(this._padding.Bottom);
		}

		#endregion
		
	}
}
