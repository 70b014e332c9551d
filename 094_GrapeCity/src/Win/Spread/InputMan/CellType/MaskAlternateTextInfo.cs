using System;
using System.Runtime.Serialization;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// the alternate texts on hyper drop down cell
	/// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class MaskAlternateTextInfo : ISerializable, ISerializeSupport
	{
		private AlternateTextInfo _displayNull;
        private AlternateTextInfo _null;
        
        /// <summary>
        /// Written into the binary stream under a key unique to this type so future layouts can be
        /// told apart.
        /// </summary>
        private const int _saveVersion = 1;

        internal MaskAlternateTextInfo()
		{
            _displayNull = new AlternateTextInfo();
            _null = new AlternateTextInfo();
        }

		/// <summary>
		/// the alternate text when masked string is empty
		/// </summary>
        [
            SRDescription("MaskAlternateText.Null"),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)

        ]
        public AlternateTextInfo DisplayNull
        {
            get { return this._displayNull; }
        }

		/// <summary>
		/// the alternate text when masked string is empty
		/// </summary>
        [
            SRDescription("MaskAlternateText.DisplayNull"),
            System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)

        ]
        public AlternateTextInfo Null
        {
            get { return this._null; }
        }

		internal bool ShouldSerializeNull()
		{
			// Null is written to XML only when its text or its fore color differs from the
			// default.
			return Null.ShouldSerializeText() || Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return DisplayNull.ShouldSerializeText() || DisplayNull.ShouldSerializeForeColor();
		}

		/// <summary>
		/// Throws NullReferenceException if the argument is not a MaskAlternateText, because the
		/// cast yields null.
		/// </summary>
		internal virtual void InitializeEditingControl(object maskAlternateTextValue)
		{
			// DisplayNull on the editing control is always reset rather than copied, so this
			// setting does not reach the editor.
			MaskAlternateText info = maskAlternateTextValue as MaskAlternateText;
			info.DisplayNull.ResetForeColor();
			info.DisplayNull.ResetText();
            Null.InitializeEditingControl(info.Null);

		}
		internal virtual void InitializePaintHelper(object maskAlternateTextValue, bool isGrayScale)
		{
			MaskAlternateText info = maskAlternateTextValue as MaskAlternateText;
            DisplayNull.InitializePaintHelper(info.DisplayNull, isGrayScale);
            Null.InitializePaintHelper(info.Null, isGrayScale);

		}

        /// <summary>
        /// Deep copy: each AlternateTextInfo is cloned, so edits to the copy do not affect this
        /// instance.
        /// </summary>
        internal object Clone()
        {
            MaskAlternateTextInfo info = new MaskAlternateTextInfo();
            if (this._null != null)
            {
                info._null = this._null.Clone();
            }
            if (this._displayNull != null)
            {
                info._displayNull = this._displayNull.Clone();
            }
            return info;
        }

		#region Serialization
		/// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.Win.Spread.InputMan.CellType.MaskAlternateTextInfo"/> class for serialization.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Context of the serialization.</param>
        protected MaskAlternateTextInfo(SerializationInfo info, StreamingContext context)
        {
            // The version is read so the key must be present, but its value does not yet change
            // how fields are read.
            int version = info.GetInt32("MaskAlternateTextInfo_saveVersion"); // for future use.
            // Field keys must match the names written in GetObjectData exactly, or deserialization
            // throws.
            this._displayNull = (AlternateTextInfo)info.GetValue("_displayNull", typeof(AlternateTextInfo));
            this._null = (AlternateTextInfo)info.GetValue("_null", typeof(AlternateTextInfo));
        }

        /// <summary>
        /// Gets serialization information with all of the data needed to reinstantiate this cell.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Context of the serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MaskAlternateTextInfo_saveVersion", _saveVersion);
            info.AddValue("_displayNull", _displayNull);
            info.AddValue("_null", _null);
        }

        /// <summary>
        /// Serializes inferred information with <see cref="T:System.Xml.XmlTextWriter"/>.
        /// </summary>
        /// <param name="w"><b>XmlTextWriter</b> object.</param>
        /// <returns>If it succeeds <b>true</b>; otherwise <b>false</b>.</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Elements at default values are omitted, so XML holds only changed settings; the
            // order is DisplayNull, then Null.
            if (ShouldSerializeDisplayNull())
            {
                SerializeHelper.Serialize(w, this.DisplayNull, "DisplayNull");
            }
            if (ShouldSerializeNull())
            {
                SerializeHelper.Serialize(w, this.Null, "Null");
            }
            return true;
        }

        /// <summary>
        /// Deserializes serialized information with <see cref="T:System.Xml.XmlNodeReader"/>.
        /// </summary>
        /// <param name="r"><b>XmlNodeReader</b> object.</param>
        /// <returns>If it succeeds <b>true</b>; otherwise <b>false</b>.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return true;
        }

		#endregion
	}


}
