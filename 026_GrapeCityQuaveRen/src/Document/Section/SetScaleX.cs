using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Set X-axis scale.
	/// </summary>
	public class SetScaleX : CanvasItem
	{
		#region Constructors/Finalizers
		/// <summary>
		/// Initializes the scale of X-axis.
		/// </summary>
		/// <param name="scaleX">Scale of X-axis</param>
		internal SetScaleX(float scaleX) : base(CanvasType.SetScaleX)
		{
			this._scaleX = scaleX;
		}

		#endregion

		#region Private/public fields

		private float _scaleX = 1;

		#endregion

		#region Public/private methods

        /// <summary>
        /// Clone the <see cref="SetScaleX">SetScaleX</see> into a new instance
        /// </summary>
        /// <returns>A new <see cref="SetScaleX">SetScaleX</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SetScaleX(this._scaleX);
		}

		/// <summary>
		/// Returns a <see cref="System.String">String</see> that represents the scale of X-axis for this <see cref="SetScaleX">SetScaleX</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "ScaleX: {0}", this._scaleX);
		}

        /// <summary>
        /// Gets or Sets the scale of X-axis.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float ScaleX
		{
			get { return _scaleX; }
			set { _scaleX = value; }
		}

		/// <summary>
		/// Creates and reads the instance of SetScaleX class.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		/// <returns></returns>
		public static SetScaleX CreateRead(BinaryReader reader, short fileVersion)
		{
			var sx = new SetScaleX(1);
			sx.Read(reader, fileVersion);
			return sx;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._scaleX = reader.ReadSingle();
		}

		
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._scaleX);
		}
		#endregion
	}
}
