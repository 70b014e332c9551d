using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a render item to keep ReportItem info.
    /// </summary>
    public class ControlInfo : CanvasItem
    {
        #region Constructors/Finalizers

        internal ControlInfo() : base(CanvasType.ControlInfo)
        {
            this.type = ControlType.Label;
        }
        internal ControlInfo(ControlType type, string name, RectangleF bounds) : base(CanvasType.ControlInfo)
        {
            this.type = type;
            this.bounds = bounds;
            this.name = name;
        }

        #endregion

        #region Public/private methods

        /// <summary>
        /// Provides ControlType info of this <see cref="ControlInfo">ControlInfo</see> instance
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ControlType ControlType { get { return type; } }

        /// <summary>
        /// Provides name info of this <see cref="ControlInfo">ControlInfo</see> instance
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Name { get { return name; } }

        /// <summary>
        /// Provides bounds info of this <see cref="ControlInfo">ControlInfo</see> instance
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds { get { return bounds; } }

        /// <summary>
        /// Clone the <see cref="ControlInfo">ControlInfo</see> into a new instance
        /// </summary>
        /// <returns>A new <see cref="ControlInfo">ControlInfo</see> instance in the exact same state as the original</returns>
        public override CanvasItem Clone()
        {
            return new ControlInfo(this.type, this.name, this.bounds);
        }

        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents of this <see cref="ControlInfo">ControlInfo</see> instance
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0} Control Type: {1} Name: {2}", base.ToString(), this.type.ToString(), this.name);
        }
        
        internal static ControlInfo CreateRead(BinaryReader reader, short fileVersion)
        {
            var ci = new ControlInfo();
            ci.Read(reader, fileVersion);
            return ci;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            type = (ControlType)(byte)reader.ReadInt16();
            name = reader.ReadString();
            bounds.X = reader.ReadSingle();
            bounds.Y = reader.ReadSingle();
            bounds.Width = reader.ReadSingle();
            bounds.Height = reader.ReadSingle();
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            writer.Write((Int16)(byte)type);
            writer.Write(name);
            writer.Write(bounds.X);
            writer.Write(bounds.Y);
            writer.Write(bounds.Width);
            writer.Write(bounds.Height);
        }

        #endregion

        #region Private/public fields
        private ControlType type;
        private RectangleF bounds = RectangleF.Empty;
        private string name = string.Empty;
        #endregion
    }
}
