using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Set the character spacing.
	/// </summary>
	public class SetCharacterSpacing : CanvasItem
	{
		#region Constructors/Finalizers
		/// <summary>
		/// Initializes the character spacing.
		/// </summary>
		/// <param name="characterSpacing">character spacing</param>
		internal SetCharacterSpacing(float characterSpacing) : base(CanvasType.SetCharacterSpacing)
		{
			this._characterSpacing = characterSpacing;
		}

		#endregion

		#region Private/public fields

		private float _characterSpacing;

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the <see cref="SetCharacterSpacing">SetCharacterSpacing</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="SetCharacterSpacing">SetCharacterSpacing</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new SetCharacterSpacing(this._characterSpacing);
		}

		/// <summary>
		/// Returns a <see cref="System.String">String</see> that represents the character spacing for this <see cref="SetCharacterSpacing">SetCharacterSpacing</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "CharacterSpacing: {0}", this._characterSpacing);
		}

		/// <summary>
		/// Gets or sets the character spacing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set { _characterSpacing = value; }
		}

        /// <summary>
        /// Create and read a new instance of the class.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="fileVersion"></param>
        /// <returns></returns>
        public static SetCharacterSpacing CreateRead(BinaryReader reader, short fileVersion)
		{
			var sc = new SetCharacterSpacing(0);
			sc.Read(reader, fileVersion);
			return sc;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			this._characterSpacing = reader.ReadSingle();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(this._characterSpacing);
		}
		#endregion
	}
}
