/*
 * Holds one length as a float together with a UnitType, and raises PropertyChanged with the
 * property name when Type or Value really changes. CalculateValue and CalculateValueY turn the
 * length into a layout size. In binary form it is stored as an Int16 type followed by a float, and
 * in XML as two attributes with a shared prefix. Clone copies both fields into a fresh instance.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.ComponentModel;

using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	[TypeConverter( "DataDynamics.QuaveRen.UnitValueConverter, QuaveRen.Design" )]
	[ToolboxItem( false )]
	public class NumericUnit :Component
	{
		private float data;
		
		/// <summary>
		/// A plain delegate field that containers subscribe to with +=; it fires only when a setter
		/// sees a different value.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		
		public UnitType Type
		{
			get
			{
				return type;
			}
			set
			{
				if( type != value )
				{
					type = value;
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Type" ) );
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
				if( data != value )
				{
					data = value;
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Value" ) );
				}
			}
		}

		private UnitType type;

		/// <summary>
		/// The format does not vary with fileVersion, and Load must read the same Int16-then-float
		/// order.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write((Int16)type);
			writer.Write(this.Value);
		}
		internal void Load(BinaryReader reader, short fileVersion)
		{
			// type is set through the field, so during Load only a change in Value can raise
			// PropertyChanged.
			type = (UnitType)reader.ReadInt16();
			this.Value = reader.ReadSingle();
		}
		/// <summary>
		/// With the prefix "width" the attributes are named widthType and widthData.
		/// </summary>
		internal bool WriteXml(string prefix, XmlElement controlNode)
		{
			XmlUtility.WriteI4Attr(controlNode, prefix + "Type", (int)type);
			XmlUtility.WriteSingleAttr(controlNode, prefix + "Data", data);
			return true;
		}

		internal bool ReadXml(string prefix, XmlNode controlNode)
		{
			int t = 0;
			XmlUtility.ReadInt32(controlNode, prefix + "Type", ref t);
			this.type = (UnitType)t;
			XmlUtility.ReadSingle(controlNode, prefix + "Data", ref data);
			return true;
		}

		/// <summary>
		/// Inches pass through, pixels are divided by the DPI and twips by 1440, so these three
		/// give inches: 96 pixels at 96 DPI is 1, and 720 twips is 0.5. Percentage scales
		/// containersWidth, so 50 of 6 gives 3 in whatever unit that width uses. Auto and any other
		/// type give 0.
		/// </summary>
		internal float CalculateValue(Graphics graphics, float containersWidth)
		{
			switch (type)
			{
				case UnitType.Inches:
					return this.Value;
				case UnitType.Pixel:
					// Pixel is dpiw.
					return this.Value / graphics.DpiX;
				case UnitType.Percentage:
					return (this.Value * containersWidth)/100;
				case UnitType.Twips:
					return this.Value / 1440;
				default: return 0;
			}
		}
		/// <summary>
		/// Same conversion along the vertical axis, using DpiY and containersHeight.
		/// </summary>
		internal float CalculateValueY(Graphics graphics, float containersHeight)
		{
			switch (type)
			{
				case UnitType.Inches:
					return this.Value;
				case UnitType.Pixel:
					// Pixel is dpiw.
					return this.Value / graphics.DpiY;
				case UnitType.Percentage:
					return (this.Value * containersHeight)/100;
				case UnitType.Twips:
					return this.Value / 1440;
				default: return 0;
			}
		}
		/// <summary>
		/// Auto shows no number, and a type outside the listed cases yields an empty string.
		/// </summary>
		public override string ToString()
		{
			switch(this.type)
			{
				case UnitType.Pixel: 
					return string.Format("Pixels: {0}", this.data.ToString());
				case UnitType.Percentage: 
					return string.Format("Percentage: {0}%", this.data.ToString());
				case UnitType.Inches: 
					return string.Format("Inches: {0}", this.data.ToString());
				case UnitType.Twips: 
					return string.Format("Twips: {0}", this.data.ToString());
				case UnitType.Auto:
					return string.Format("Auto");
			}
			return "";
		}

		/// <summary>
		/// The copy starts with no PropertyChanged subscribers.
		/// </summary>
		public NumericUnit Clone()
		{
			NumericUnit unit = new NumericUnit();
			unit.data = this.data;
			unit.type = this.type;
			return unit;
		}
	}
}
