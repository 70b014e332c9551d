/*
 * Holds a 3-D chart view's rotation, height, depth, perspective and right-angle-axes settings, and
 * reads and writes them as c:view3D. _autoScaling records whether height is automatic. The
 * HeightPercent setter, and therefore import, clears it; SetHeightPercentage leaves it unchanged.
 * Export writes hPercent only when autoscaling is off. A depth of zero means unset, which reads
 * back as 100 and is not exported, and perspective is written only when it differs from the
 * default.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class View3D
	{
		internal const int DEFAULT_ROT_X = 15;
		internal const int DEFAULT_ROT_Y = 20;
		internal const int DEFAULT_PERSPECTIVE = 30;

		internal int _rotX;
		internal int _rotY;
		internal int _hPercent;
		private int _depthPercent;
		internal bool _rAngAx;
		internal int _perspective;
		internal bool _autoScaling;

		public View3D()
		{
			_hPercent = 100;
			_autoScaling = true;
			_rAngAx = true;
			_perspective = DEFAULT_PERSPECTIVE;
			_rotX = DEFAULT_ROT_X;
			_rotY = DEFAULT_ROT_Y;
		}

		internal void SetHeightPercentage(int value)
		{
			_hPercent = value;
		}

		internal int HeightPercent
		{
			get
			{
				return _hPercent;
			}
			set
			{
				_hPercent = value;
				_autoScaling = false;
			}
		}

		internal int DepthPercent
		{
			get
			{
				// Any non-positive stored depth reads as 100; for example, 0 gives 100 and 150
				// gives 150.
				return _depthPercent > 0 ? _depthPercent : 100;
			}

			set
			{
				_depthPercent = value;
			}
		}

		internal View3D Clone()
		{
			// All seven fields are copied, overwriting the constructor defaults, including the
			// autoscaling flag and the raw depth.
			View3D copy = new View3D();

			copy._depthPercent = _depthPercent;
			copy._hPercent = _hPercent;
			copy._autoScaling = _autoScaling;
			copy._rAngAx = _rAngAx;
			copy._perspective = _perspective;
			copy._rotX = _rotX;
			copy._rotY = _rotY;

			return copy;
		}

		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "view3D", null);

			OpenXmlHelper.WritePropertyWithVal(writer, "rotX", _rotX, prefix);
			if (!_autoScaling)
				OpenXmlHelper.WritePropertyWithVal(writer, "hPercent", _hPercent, prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "rotY", _rotY, prefix);
			if (_depthPercent > 0)
				OpenXmlHelper.WritePropertyWithVal(writer, "depthPercent", _depthPercent, prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "rAngAx", _rAngAx ? "1" : "0", prefix);
			if (_perspective != DEFAULT_PERSPECTIVE)
				OpenXmlHelper.WritePropertyWithVal(writer, "perspective", _perspective, prefix);
			writer.WriteEndElement();
		}

		internal void Import(XmlReader reader, ImportContext context)
		{
			// Files last edited below version 5 default rAngAx to false unless a child element
			// sets it; newer files keep the constructor's true.
			if (context._lastEditedVersion < 5)
				_rAngAx = false;

			// Returns at the first EndElement node; unrecognised children are passed to
			// IgnoreReadingElement.
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						switch(reader.LocalName)
						{
							case "rotX":
								_rotX = reader.GetValAttributeAsInt(); break;

							case "hPercent":
								// Assigned through the property, so an imported hPercent turns
								// autoscaling off and is exported again.
								HeightPercent = reader.GetValAttributeAsInt(); break;

							case "rotY":
								_rotY = reader.GetValAttributeAsInt(); break;

							case "depthPercent":
								_depthPercent = reader.GetValAttributeAsInt(); break;

							case "rAngAx":
								_rAngAx = reader.GetValAttributeAsBoolean(true); break;

							case "perspective":
								_perspective = reader.GetValAttributeAsInt(); break;

							default:
								reader.IgnoreReadingElement(); break;
						}
						break;
					case XmlNodeType.EndElement:
						return;
				}
			}
		}
	}
}
