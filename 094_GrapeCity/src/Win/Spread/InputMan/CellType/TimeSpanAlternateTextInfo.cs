/*
 * Holds four alternate-text settings for a time span cell: what to show for zero and for null,
 * each while editing (Zero, Null) and while displaying (DisplayZero, DisplayNull). Each
 * AlternateTextInfo is created only when its property is first read, so a field can stay null
 * until then. The ShouldSerialize methods and Clone check the fields directly, so they neither
 * create parts nor count uncreated ones as set. Binary serialization stores the four fields as
 * they are, nulls included. The XML Serialize writes only the parts that hold a set text or color.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [
    TypeConverter(typeof(CellTypeExpandableObjectConverter)),
    Serializable()
    ]
	public class TimeSpanAlternateTextInfo : ISerializable, FarPoint.Win.ISerializeSupport
	{
		private AlternateTextInfo _displayZero;
		private AlternateTextInfo _displayNull;
		private AlternateTextInfo _zero;
		private AlternateTextInfo _null;
		const int _saveVersion = 1;

		internal TimeSpanAlternateTextInfo()
		{
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRDescription("TimeSpanAlternateText.DisplayZero")
		]
		public AlternateTextInfo DisplayZero
		{
			// Creates the part on first read; the other three properties follow the same pattern.
			get
			{
				if (_displayZero == null)
				{
					_displayZero = new AlternateTextInfo();
				}
				return _displayZero;
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRDescription("TimeSpanAlternateText.DisplayNull")
		]
		public AlternateTextInfo DisplayNull
		{
			get
			{
				if (_displayNull == null)
				{
					_displayNull = new AlternateTextInfo();
				}
				return _displayNull;
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRDescription("TimeSpanAlternateText.Zero")
		]
		public AlternateTextInfo Zero
		{
			get
			{
				if (_zero == null)
				{
					_zero = new AlternateTextInfo();
				}
				return _zero;
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRDescription("TimeSpanAlternateText.Null")
		]
		public AlternateTextInfo Null
		{
			get
			{
				if (_null == null)
				{
					_null = new AlternateTextInfo();
				}
				return _null;
			}
		}

		internal bool ShouldSerializeNull()
		{
			// Checks the field rather than the property so that asking whether to serialize does
			// not create the object; a part that was never created counts as unset.
			if (_null == null)
			{
				return false;
			}
			return (Null.ShouldSerializeForeColor() || Null.ShouldSerializeText());
		}

		internal bool ShouldSerializeDisplayNull()
		{
			if (_displayNull == null)
			{
				return false;
			}
			return (DisplayNull.ShouldSerializeForeColor() || DisplayNull.ShouldSerializeText());
		}

		internal bool ShouldSerializeZero()
		{
			if (_zero == null)
			{
				return false;
			}
            return (Zero.ShouldSerializeForeColor() || Zero.ShouldSerializeText());
		}

		internal bool ShouldSerializeDisplayZero()
		{
			if (_displayZero == null)
			{
				return false;
			}
			return (DisplayZero.ShouldSerializeForeColor() || DisplayZero.ShouldSerializeText());
		}

		/// <summary>
		/// The control's DisplayNull and DisplayZero are reset rather than copied, so editing shows
		/// only the Zero and Null settings. Reading Zero and Null through their properties creates
		/// them if needed, so there are always objects to copy from. The argument must be a
		/// TimeSpanAlternateText.
		/// </summary>
		internal virtual void InitializeEditingControl(object timeSpanAlternateTextValue)
		{
			TimeSpanAlternateText timeSpanAlternateText = (timeSpanAlternateTextValue as TimeSpanAlternateText);

			timeSpanAlternateText.DisplayNull.ResetForeColor();
			timeSpanAlternateText.DisplayNull.ResetText();
			timeSpanAlternateText.DisplayZero.ResetForeColor();
			timeSpanAlternateText.DisplayZero.ResetText();
			Zero.InitializeEditingControl(timeSpanAlternateText.Zero);
			Null.InitializeEditingControl(timeSpanAlternateText.Null);
		}

		/// <summary>
		/// All four parts are applied for painting; reading them through the properties creates any
		/// that were still null.
		/// </summary>
		internal virtual void InitializePaintHelper(object timeSpanAlternateTextValue, bool isGrayScale)
		{
			TimeSpanAlternateText timeSpanAlternateText = (timeSpanAlternateTextValue as TimeSpanAlternateText);

			DisplayZero.InitializePaintHelper(timeSpanAlternateText.DisplayZero, isGrayScale);
			DisplayNull.InitializePaintHelper(timeSpanAlternateText.DisplayNull, isGrayScale);
			Zero.InitializePaintHelper(timeSpanAlternateText.Zero, isGrayScale);
			Null.InitializePaintHelper(timeSpanAlternateText.Null, isGrayScale);
		}

		/// <summary>
		/// Only created parts are cloned; the rest stay null in the copy and are created on first
		/// read there too.
		/// </summary>
		internal object Clone()
		{
			TimeSpanAlternateTextInfo ret = new TimeSpanAlternateTextInfo();
			if (_displayZero != null)
			{
				ret._displayZero = _displayZero.Clone();
			}
			if (_displayNull != null)
			{
				ret._displayNull = _displayNull.Clone();
			}
			if (_zero != null)
			{
				ret._zero = _zero.Clone();
			}
			if (_null != null)
			{
				ret._null = _null.Clone();
			}
			return ret;
		}

		/// <summary>
		/// Any of the four may come back null if it was never created before saving; the property
		/// getters then recreate it on demand.
		/// </summary>
		protected TimeSpanAlternateTextInfo(SerializationInfo info, StreamingContext context)
		{
			int num = info.GetInt32("TimeSpanAlternateTextInfo_saveVersion");
			_displayNull = (AlternateTextInfo)info.GetValue("_displayNull", typeof(AlternateTextInfo));
			_displayZero = (AlternateTextInfo)info.GetValue("_displayZero", typeof(AlternateTextInfo));
			_null = (AlternateTextInfo)info.GetValue("_null", typeof(AlternateTextInfo));
			_zero = (AlternateTextInfo)info.GetValue("_zero", typeof(AlternateTextInfo));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("TimeSpanAlternateTextInfo_saveVersion", _saveVersion);
			info.AddValue("_displayNull", _displayNull);
			info.AddValue("_displayZero", _displayZero);
			info.AddValue("_null", _null);
			info.AddValue("_zero", _zero);
		}

		/// <summary>
		/// Writes the set parts in the order DisplayNull, Null, DisplayZero, Zero and always
		/// returns true.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			if (ShouldSerializeDisplayNull())
			{
				SerializeHelper.Serialize(w, DisplayNull, "DisplayNull");
			}
			if (ShouldSerializeNull())
			{
				SerializeHelper.Serialize(w, Null, "Null");
			}
			if (ShouldSerializeDisplayZero())
			{
				SerializeHelper.Serialize(w, DisplayZero, "DisplayZero");
			}
			if (ShouldSerializeZero())
			{
				SerializeHelper.Serialize(w, Zero, "Zero");
			}
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			return true;
		}
	}
}
