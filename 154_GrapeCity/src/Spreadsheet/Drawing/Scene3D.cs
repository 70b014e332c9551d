using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The 3-D scene of a shape or of a theme effect style (a:scene3d): the camera it is seen through
    /// and the light rig that lights it.
    /// </summary>
    internal sealed class Scene3D
    {
        internal SceneCamera _camera = new SceneCamera();
        internal LightRig _lightRig = new LightRig();

        internal SceneCamera Camera
        {
            get { return _camera; }
        }

        internal LightRig LightRig
        {
            get { return _lightRig; }
        }

        /// <summary>
        /// Reads an a:scene3d element (the reader is on it); a backdrop or extension list is skipped.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "camera":
                        _camera = new SceneCamera();
                        _camera.Import(reader);
                        break;
                    case "lightRig":
                        _lightRig = new LightRig();
                        _lightRig.Import(reader);
                        break;
                    default:
                        reader.IgnoreReadingElement();
                        break;
                }
            }
        }

        internal Scene3D Clone()
        {
            return new Scene3D
            {
                _camera = _camera.Clone(),
                _lightRig = _lightRig.Clone(),
            };
        }

        internal void Export(XmlWriter writer)
        {
            writer.WriteStartElement("a", "scene3d", null);
            _camera.Export(writer);
            _lightRig.Export(writer);
            writer.WriteEndElement();
        }

        internal static Rotation ReadRotation(XmlReader reader)
        {
            var rotation = new Rotation();
            int.TryParse(reader.GetAttribute("lat"), NumberStyles.Integer, CultureInfo.InvariantCulture, out rotation._lat);
            int.TryParse(reader.GetAttribute("lon"), NumberStyles.Integer, CultureInfo.InvariantCulture, out rotation._lon);
            int.TryParse(reader.GetAttribute("rev"), NumberStyles.Integer, CultureInfo.InvariantCulture, out rotation._rev);
            reader.IgnoreReadingElement();
            return rotation;
        }

        internal static void WriteRotation(XmlWriter writer, Rotation rotation)
        {
            writer.WriteStartElement("a", "rot", null);
            writer.WriteAttributeString("lat", rotation._lat.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("lon", rotation._lon.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("rev", rotation._rev.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The schema name of an enum member: its name with a lower-case first letter.
        /// </summary>
        internal static string ToSchemaName<T>(T value) where T : struct
        {
            string name = value.ToString();
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        internal static bool TryParseSchemaName<T>(string text, out T value) where T : struct
        {
            value = default(T);
            return !string.IsNullOrEmpty(text)
                && Enum.TryParse(char.ToUpperInvariant(text[0]) + text.Substring(1), false, out value)
                && Enum.IsDefined(typeof(T), value);
        }
    }

    /// <summary>
    /// The camera of a 3-D scene (a:camera): a preset view, optionally turned by a rotation.
    /// </summary>
    internal sealed class SceneCamera
    {
        internal PresetCamera _preset = PresetCamera.OrthographicFront;
        internal Rotation _rotation;
        // The field of view in degrees; negative when the camera has none of its own (the preset's).
        internal double _fieldOfView = -1;
        // The camera's position and orthographic width a chart's 3-D fit sets (ChartObject's Fit3DCamera);
        // not part of a:camera, so neither is read or written.
        internal Point3D _position;
        internal double _width;

        internal double FieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        internal PresetCamera Preset
        {
            get { return _preset; }
            set { _preset = value; }
        }

        internal Rotation Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        internal SceneCamera Clone()
        {
            return (SceneCamera)MemberwiseClone();
        }

        internal void Import(XmlReader reader)
        {
            if (Scene3D.TryParseSchemaName(reader.GetAttribute("prst"), out PresetCamera preset))
                _preset = preset;
            if (int.TryParse(reader.GetAttribute("fov"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int fov))
                _fieldOfView = fov / 60000.0;
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName == "rot")
                    _rotation = Scene3D.ReadRotation(reader);
                else
                    reader.IgnoreReadingElement();
            }
        }

        internal void Export(XmlWriter writer)
        {
            writer.WriteStartElement("a", "camera", null);
            writer.WriteAttributeString("prst", Scene3D.ToSchemaName(_preset));
            if (_fieldOfView >= 0)
                writer.WriteAttributeString("fov", ((int)Math.Round(_fieldOfView * 60000)).ToString(CultureInfo.InvariantCulture));
            if (!_rotation.IsEmpty())
                Scene3D.WriteRotation(writer, _rotation);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The light rig of a 3-D scene (a:lightRig): a preset set of lights, the direction they come
    /// from, and an optional rotation.
    /// </summary>
    internal sealed class LightRig
    {
        // ST_LightRigDirection names, indexed by LightRigDirection's numbers (3 is not used).
        private static readonly string[] s_directions = { "b", "bl", "br", null, "l", "r", "t", "tl", "tr" };

        internal LightRigType _rig = LightRigType.ThreePoint;
        internal LightRigDirection _direction = LightRigDirection.Top;
        internal Rotation _rotation;

        internal LightRigType Rig
        {
            get { return _rig; }
            set { _rig = value; }
        }

        internal LightRigDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        internal Rotation Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        private static string RigName(LightRigType rig)
        {
            switch (rig)
            {
                case LightRigType.ThreePoint: return "threePt";
                case LightRigType.TwoPoint: return "twoPt";
                default: return Scene3D.ToSchemaName(rig);
            }
        }

        internal LightRig Clone()
        {
            return (LightRig)MemberwiseClone();
        }

        internal void Import(XmlReader reader)
        {
            string rig = reader.GetAttribute("rig");
            if (rig == "threePt")
                _rig = LightRigType.ThreePoint;
            else if (rig == "twoPt")
                _rig = LightRigType.TwoPoint;
            else if (Scene3D.TryParseSchemaName(rig, out LightRigType type))
                _rig = type;
            int direction = Array.IndexOf(s_directions, reader.GetAttribute("dir"));
            if (direction >= 0)
                _direction = (LightRigDirection)direction;
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName == "rot")
                    _rotation = Scene3D.ReadRotation(reader);
                else
                    reader.IgnoreReadingElement();
            }
        }

        internal void Export(XmlWriter writer)
        {
            writer.WriteStartElement("a", "lightRig", null);
            writer.WriteAttributeString("rig", RigName(_rig));
            writer.WriteAttributeString("dir", s_directions[(int)_direction]);
            if (!_rotation.IsEmpty())
                Scene3D.WriteRotation(writer, _rotation);
            writer.WriteEndElement();
        }
    }
}
