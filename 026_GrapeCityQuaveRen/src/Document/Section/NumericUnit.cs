/*
 * NumericUnit holds a number together with a unit type, raises PropertyChanged only when one of
 * them actually changes, and converts the pair to inches for layout. In binary it is stored as a
 * 16-bit type followed by a float; in XML it is stored as two attributes named from a caller's
 * prefix.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.IO;

	[EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
	public class NumericUnit : System.ComponentModel.Component
	{
		private UnitType type;
		private float data;
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public UnitType Type
		{
			get
			{
				return type;
			}
			set
			{
				if (type != value)
				{
					type = value;
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));
				}
			}
		}

		public float Value
		{
			get
			{
				return data;
			}
			set
			{
				if (data != value)
				{
					data = value;
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
				}
			}
		}

		/// <summary>
		/// Load reads back in this order: an Int16 type, then a Single value.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write((short)type);
			writer.Write(Value);
		}

		/// <summary>
		/// The type is set directly and raises nothing, while Value goes through its setter and
		/// raises Value only if the number differs.
		/// </summary>
		internal void Load(BinaryReader reader, short fileVersion)
		{
			type = (UnitType)reader.ReadInt16();
			Value = reader.ReadSingle();
		}

		internal bool WriteXml(string prefix, XmlElement controlNode)
		{
			DataDynamics.Utility.XmlUtility.WriteI4Attr(controlNode, prefix + "Type", (int)type);
			DataDynamics.Utility.XmlUtility.WriteSingleAttr(controlNode, prefix + "Data", data);
			return true;
		}
		/// <summary>
		/// Both fields are set directly, so reading XML raises no change event.
		/// </summary>
		internal bool ReadXml(string prefix, XmlNode controlNode)
		{
			int t = 0;
			DataDynamics.Utility.XmlUtility.ReadInt32(controlNode, prefix + "Type", ref t);
			type = (UnitType) t;
			DataDynamics.Utility.XmlUtility.ReadSingle(controlNode, prefix + "Data", ref data);
			return true;
		}

		/// <summary>
		/// Returns inches. Inches pass through unchanged, Pixel is divided by the horizontal DPI,
		/// Percentage is taken of containersWidth, and Twips are divided by 1440 per inch. Any
		/// other type, such as Auto, gives 0. For example, 720 twips give 0.5, and 25% of 8 gives
		/// 2.
		/// </summary>
		internal float CalculateValue(Graphics graphics, float containersWidth)
		{
			switch (type)
			{
				case UnitType.Inches:
					return Value;
				case UnitType.Pixel:
					return (Value / graphics.DpiX);
				case UnitType.Percentage:
					return (Value * containersWidth / 100f);
				case UnitType.Twips:
					return (Value / 1440);
				default:
					return 0f;
			}
		}
		/// <summary>
		/// Same conversion as CalculateValue, but it uses the vertical DPI and the container
		/// height.
		/// </summary>
		internal float CalculateValueY(Graphics graphics, float containersHeight)
		{
			switch (type)
			{
				case UnitType.Inches:
					return Value;
				case UnitType.Pixel:
					return (Value / graphics.DpiY);
				case UnitType.Percentage:
					return (Value * containersHeight / 100f);
				case UnitType.Twips:
					return (Value / 1440);
				default:
					return 0f;
			}
		}
		/// <summary>
		/// A type that is not listed gives an empty string.
		/// </summary>
		public override string ToString()
		{
			string returnString = "";
			switch (type)
			{
				case UnitType.Pixel:
					returnString += string.Format("Pixels: {0}",data.ToString());
					break;
				case UnitType.Percentage:
					returnString += string.Format("Percentage: {0}%",data.ToString());
					break;
				case UnitType.Inches:
					returnString += string.Format("Inches: {0}", data.ToString());
					break;
				case UnitType.Twips:
					returnString += string.Format("Twips: {0}", data.ToString());
					break;
				case UnitType.Auto:
					returnString += "Auto";
					break;
			}
			return returnString;		
		}

		/// <summary>
		/// The copy has the same type and value but no subscribers.
		/// </summary>
		public NumericUnit Clone()
		{
			return new NumericUnit() { data = data, type = type };
		}
	}
}
