using System;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Numeric value with type.
	/// </summary>
	/// <remarks>
	/// Instances of this class contain a value with one of the following
	/// unit types:
	/// <para>
	/// <list type="bullet">
	/// <item>Inches</item>
	/// <item>Pixel</item>
	/// <item>Percentage (of another value)</item>
	/// <item>Twips</item>
	/// </list></para>
	///  Not all numbers are telling e.g. if you want to specify a relative
	/// width, then you would use Percentage, whereas 2 inches is a size 
	/// specification. You cannot pick whatever unit you please, the context 
	/// determines which units are possible.
	/// </remarks>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NumericUnit : Component
	{
		private UnitType type;
		private float data;

		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public UnitType Type
		{
			get { return type; }
			set
			{
				if (type != value)
				{
					type = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Type"));
					}
				}
			}
		}

		public float Value
		{
			get { return data; }
			set
			{
				if (data != value)
				{
					data = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Value"));
					}
				}
			}
		}

		#region IStorage Members

		/// <summary>
		/// Writes the type as a 16-bit value followed by the float; Load reads them back in the
		/// same order, so the two must change together.
		/// </summary>
		internal void Save(System.IO.BinaryWriter writer)
		{
			writer.Write((short)type);
			writer.Write(Value);
		}

		/// <summary>
		/// Sets type through the field, so no "Type" change is raised; Value goes through its
		/// setter and raises "Value" only when the number differs.
		/// </summary>
		internal void Load(System.IO.BinaryReader reader)
		{
			type = (UnitType)reader.ReadInt16();
			Value = reader.ReadSingle();
		}

		internal bool WriteXml(string prefix, XmlElement controlNode)
		{
			XmlAttributeHelper.WriteInt32Attr(controlNode, prefix + "Type", (int)type);
			XmlAttributeHelper.WriteSingleAttr(controlNode, prefix + "Data", data);
			return true;
		}

		/// <summary>
		/// A missing attribute leaves the ref argument untouched, so an absent "Type" becomes unit
		/// type 0 and an absent "Data" keeps the current value.
		/// </summary>
		internal bool ReadXml(string prefix, XmlNode controlNode)
		{
			int typ = 0;
			XmlAttributeHelper.ReadInt32(controlNode, prefix + "Type", ref typ);
			type = (UnitType)typ;
			XmlAttributeHelper.ReadSingle(controlNode, prefix + "Data", ref data);
			return true;
		}

		#endregion

		/// <summary>
		/// Calculates value for <c>UnitType</c>.
		/// </summary>
		/// <param name="dpiX">DpiX Resolution to be used for calculations involving pixels.</param>
		/// <param name="containersWidth">Container's width.</param>
		/// <returns>Value for <c>UnitType</c>.</returns>
		internal float CalculateValue(float dpiX, float containersWidth)
		{
			switch (type)
			{
				case UnitType.Pixel:
					return Value / dpiX;
				case UnitType.Percentage:
					return (Value * containersWidth / 100F);
				case UnitType.Twips:
					return Value / 1440;
				case UnitType.Inches:
					return Value;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Calculates value for <c>UnitType</c>.
		/// </summary>
		/// <param name="dpiY">DpiY Resolution to be used for calculations involving pixels.</param>
		/// <param name="containersHeight">Container's height.</param>
		/// <returns>Value for <c>UnitType</c>.</returns>
		internal float CalculateValueY(float dpiY, float containersHeight)
		{
			switch (type)
			{
				case UnitType.Pixel:
					return Value / dpiY;
				case UnitType.Percentage:
					return (Value * containersHeight / 100F);
				case UnitType.Twips:
					return Value / 1440;
				case UnitType.Inches:
					return Value;
				default:
					return 0;
			}
		}

		public override string ToString()
		{
			switch (type)
			{
				case UnitType.Pixel:
					return string.Format("Pixels: {0}", data.ToString());
				case UnitType.Percentage:
					return string.Format("Percentage: {0}%", data.ToString());
				case UnitType.Inches:
					return string.Format("Inches: {0}", data.ToString());
				case UnitType.Twips:
					return string.Format("Twips: {0}", data.ToString());
				case UnitType.Auto:
					return string.Format("Auto");
				default:
					return "";
			}
		}

		/// <summary>
		/// Sets the fields directly, so no change events fire, and the copy starts with no
		/// PropertyChanged subscribers.
		/// </summary>
		public NumericUnit Clone()
		{
			return new NumericUnit { data = this.data, type = this.type };
		}
	}
}
