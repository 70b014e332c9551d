/*
 * Pairs a number with a unit type, converts it to inches for layout, and serializes both values to
 * binary or to XML attributes. Setting Type or Value raises the internal propertyChanged delegate
 * only when the value actually changes. The XML reader and Clone assign the fields directly, so
 * they raise nothing. ReadBinary assigns the type directly but sets Value through the property, so
 * it can raise the event. Clone copies the number and the unit but not the handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class NumericUnit : Component
	{
		private float unitValue;

		internal PropertyChangedEventHandler propertyChanged;

		private UnitType unitType;

		public UnitType Type
		{
			get =>
				unitType;
            set
			{
				var oldType = unitType;
				var newType = value;
				if (oldType != newType)
				{
					unitType = value;
					if (propertyChanged != null)
					{
						propertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39360)));
					}
				}
			}
        }

		public float Value
		{
			get =>
				unitValue;
            set
			{
				var oldValue = unitValue;
				var newValue = value;
				// NaN never equals itself, so assigning NaN raises the event every time.
				if (oldValue != newValue)
				{
					unitValue = value;
					if (propertyChanged != null)
					{
						propertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39367)));
					}
				}
			}
        }

		internal void WriteBinary(BinaryWriter writer)
		{
			// The layout is a 16-bit unit type followed by a 32-bit float.
			writer.Write((short)unitType);
			writer.Write(Value);
		}

		internal void ReadBinary(BinaryReader reader)
		{
			unitType = (UnitType)reader.ReadInt16();
			Value = reader.ReadSingle();
		}

		internal bool WriteXml(string prefix, XmlElement element)
		{
			string typeName = prefix + ResourceStrings.GetString(40509);
			XmlAttributeHelper.SetIntAttribute(element, typeName, (int)unitType);
			XmlAttributeHelper.SetFloatAttribute(element, prefix + ResourceStrings.GetString(40496), unitValue);
			return true;
		}

		internal bool ReadXml(string prefix, XmlNode node)
		{
			// value starts at 0, so the unit becomes (UnitType)0 unless the lookup writes it.
			// unitValue is passed by ref and keeps its current value in that case.
			int value = 0;
			XmlAttributeHelper.TryGetIntAttribute(node, prefix + ResourceStrings.GetString(40503), ref value);
			unitType = (UnitType)value;
			XmlAttributeHelper.TryGetFloatAttribute(node, prefix + ResourceStrings.GetString(40490), ref unitValue);
			return true;
		}

		internal float ConvertToInches(float dpi, float containerSize)
		{
			// For example, 48 pixels at 96 DPI give 0.5, 50 percent of an 8-inch container gives
			// 4, and 720 twips give 0.5. Auto and unknown types give 0, and Pixel values need a
			// nonzero dpi.
			switch (unitType)
			{
				case UnitType.Inches:
					return Value;
				case UnitType.Pixel:
					return Value / dpi;
				case UnitType.Percentage:
					return Value * containerSize / 100f;
				case UnitType.Twips:
					return Value / 1440f;
				default:
					return 0f;
			}
		}

		internal float ConvertToInchesSafe(float dpi, float containerSize)
		{
			// Uses the same mapping as ConvertToInches.
			switch (unitType)
			{
				case UnitType.Inches:
					return Value;
				case UnitType.Pixel:
					return Value / dpi;
				case UnitType.Percentage:
					return Value * containerSize / 100f;
				case UnitType.Twips:
					return Value / 1440f;
				default:
					return 0f;
			}
		}

		public NumericUnit Clone() =>
			new NumericUnit
			{
				unitValue = unitValue,
				unitType = unitType
			};

        public override string ToString()
		{
			switch (unitType)
			{
				case UnitType.Pixel:
					return string.Format(ResourceStrings.GetString(40481), unitValue.ToString());
				case UnitType.Percentage:
					return string.Format(ResourceStrings.GetString(40477), unitValue.ToString());
				case UnitType.Inches:
					return string.Format(ResourceStrings.GetString(40460), unitValue.ToString());
				case UnitType.Twips:
					return string.Format(ResourceStrings.GetString(40568), unitValue.ToString());
				case UnitType.Auto:
					// Auto ignores the number, and unknown types produce an empty string.
					return string.Format(ResourceStrings.GetString(40565));
				default:
					return "";
			}
		}
	}
}
