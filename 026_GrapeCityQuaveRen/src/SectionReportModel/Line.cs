/*
 * Implements a report line control that keeps two end points, (x1, y1) and (x2, y2), alongside the
 * box inherited from ARControl, and keeps the two in step. Setting an end point rebuilds the box
 * and the direction flags through UpdateLocSize. Moving or resizing the box rebuilds the end
 * points through InternalLocationChanged, which uses those flags to keep the line's direction. XML
 * persistence writes the end points in twips. ReadBounds parks the raw end points in m_location
 * and m_size, and ReadXml, after the base read, turns them back into end points and a real box.
 * Binary persistence writes the end points raw, and writes appearance values only when they differ
 * from their defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// The designer default size of 1 by 0 matches the constructor, so a new line is horizontal
    /// with zero height.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false), System.Drawing.ToolboxBitmap(typeof(Resources), "Resources.Line.bmp"),
    DescriptionRes("Desc_Line"),
    System.ComponentModel.Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportLineDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)), Controls.Design.DefaultSize(1, 0)]
    [System.ComponentModel.DefaultProperty("Name")]
    [DisplayNameFromResource("LineDisplayName")]
    public sealed class Line : ARControl, GrapeCity.QuaveRen.Controls.IControlInternal
    {
        #region Fields
        /// <summary>
        /// Each bit marks one appearance value that follows the flag word in the binary stream. A
        /// clear bit means the reader restores that value's default.
        /// </summary>
        private enum QuickSaveFlags : uint
        {
            LINECOLOR = 0x10,
            LINESTYLE = 0x20,
            LINEWEIGHT = 0x40,
        }

        // constants
        const float MAX_WEIGHT_VALUE = 99.0f;
        /// <summary>
        /// The LineWeight setter enforces this range inclusively, so 0 and 99 are both accepted.
        /// </summary>
        const float MIN_WEIGHT_VALUE = 0.0f;

        /// <summary>
        /// 0 means x1 lies on the box's left edge (x1 &lt;= x2), and 1 means x1 lies on the right
        /// edge.
        /// </summary>
        private int lineDirX;
        /// <summary>
        /// 0 means y1 lies on the box's top edge (y1 &lt;= y2), and 1 means y1 lies on the bottom
        /// edge.
        /// </summary>
        private int lineDirY;
        private bool anchorBottom;
        /// <summary>
        /// The end points are in the same units as m_location, which ReadBounds converts from twips
        /// to inches.
        /// </summary>
        private float x1;
        private float y1;
        private float x2;
        private float y2;
        private LineStyle lineStyle = LineStyle.Solid;
        private Color lineColor = Color.Black;
        private float lineWeight = 1f;
        #endregion

        #region Constructors
        public Line()
        {
            // set default size
            this.Size = new System.Drawing.SizeF(1, 0);
        }
        #endregion
        #region Internal Implementation
        /// <summary>
        /// Rebuilds the end points from the box, using the direction flags to decide which end sits
        /// on which edge, so moving a line keeps it pointing the same way. Example: location (1,
        /// 2), size (3, 0.5), lineDirX 1 and lineDirY 0 give x1 4, x2 1, y1 2, y2 2.5.
        /// </summary>
        internal override void InternalLocationChanged()
        {
            if (lineDirX == 0)
            {
                x1 = m_location.X;
                x2 = m_location.X + m_size.Width;
            }
            else
            {
                x2 = m_location.X;
                x1 = m_location.X + m_size.Width;
            }

            if (lineDirY == 0)
            {
                y1 = m_location.Y;
                y2 = m_location.Y + m_size.Height;
            }
            else
            {
                y2 = m_location.Y;
                y1 = m_location.Y + m_size.Height;
            }
        }

        /// <summary>
        /// A size change needs the same end-point rebuild as a move, so it goes through
        /// LocationChanged.
        /// </summary>
        internal override void InternalSizeChanged()
        {
            this.LocationChanged();
        }
        #endregion
        #region Public Properties
        [
        System.ComponentModel.Category("Appearance"),
        System.ComponentModel.DefaultValue(LineStyle.Solid),
        DescriptionRes("Desc_Line_LineStyle")
        ]
        public LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }

            set
            {
                lineStyle = value;
            }
        }

        [
        System.ComponentModel.Category("Appearance"),
        System.ComponentModel.DefaultValue(typeof(Color), "Black"),
        Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)),
        DescriptionRes("Desc_Line_LineColor"),
        System.ComponentModel.TypeConverter(@"GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")
        ]
        public Color LineColor
        {
            get
            {
                return lineColor;
            }

            set
            {
                lineColor = value;
            }
        }


        /// <summary>
        /// Writes m_location and m_size directly rather than through the Location and Size
        /// properties. Example: x1 3, x2 1, y1 0.5, y2 2 give location (1, 0.5), size (2, 1.5),
        /// lineDirX 1 and lineDirY 0. Equal coordinates count as direction 0.
        /// </summary>
        private void UpdateLocSize()
        {
            m_location = new System.Drawing.PointF(Math.Min(x1, x2), Math.Min(y1, y2));

            lineDirX = (x1 <= x2) ? 0 : 1;
            m_size = new SizeF(Math.Abs(x1 - x2), Math.Abs(y1 - y2));
            lineDirY = (y1 <= y2) ? 0 : 1;
        }

        [
        System.ComponentModel.Category("Appearance"),
        DescriptionRes("Desc_Line_LineWeight")
        ]
        public float LineWeight
        {
            get
            {
                return lineWeight;
            }

            set
            {
                // Values outside 0 to 99 throw before anything is stored. Setting the current
                // value again changes nothing.
                if (value > MAX_WEIGHT_VALUE || value < MIN_WEIGHT_VALUE)
                    throw new System.ArgumentException(string.Format(Resources.LineWeightException, value, "LineWeight", MAX_WEIGHT_VALUE, MIN_WEIGHT_VALUE));
                if (lineWeight != value)
                {
                    lineWeight = value;

                }
            }
        }

        /// <summary>
        /// This flag is only stored. It is written to XML as ANCHORB, but the binary QuickSave does
        /// not include it.
        /// </summary>
        [
        System.ComponentModel.Category("Appearance"),
        System.ComponentModel.DefaultValue(false),
        DescriptionRes("Desc_Line_AnchorBottom")
        ]
        public bool AnchorBottom
        {
            get
            {
                return anchorBottom;
            }
            set
            {
                anchorBottom = value;
            }
        }

        [
        DescriptionRes("Desc_Line_X1"),
        System.ComponentModel.Category("Layout")
        ]
        public float X1
        {
            get
            {
                return x1;
            }

            set
            {
                // The check runs before assigning, so a rejected value leaves the end point and
                // the box unchanged. The BOUNDSCONSTRAINTS limits are inclusive.
                if ( (value < BOUNDSCONSTRAINTS.Left ) || ( value > BOUNDSCONSTRAINTS.Right ) )
                    throw new ArgumentOutOfRangeException ("X1", string.Format(Resources.LineLocationException, "X1", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right)); 
                // UpdateLocSize must follow every end-point change so that the box and the
                // direction flags match the new coordinates.
                x1 = value;

                UpdateLocSize();
            }
        }

        [
        DescriptionRes("Desc_Line_Y1"),
        System.ComponentModel.Category("Layout")
        ]
        public float Y1
        {
            get
            {
                return y1;
            }


            set
            {
                // Vertical end points are checked against the top and bottom limits, inclusively,
                // before anything is stored.
                if ( (value < BOUNDSCONSTRAINTS.Top ) || ( value > BOUNDSCONSTRAINTS.Bottom ) )
                    throw new ArgumentOutOfRangeException ("Y1", string.Format(Resources.LineLocationException, "Y1", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom)); 
                y1 = value;

                UpdateLocSize();
            }
        }

        [
        System.ComponentModel.Category("Layout"),
        DescriptionRes("Desc_Line_X2")
        ]
        public float X2
        {
            get
            {
                return x2;
            }
            set
            {
                // The same range check and update order as X1 apply to the other horizontal end
                // point.
                if ( (value < BOUNDSCONSTRAINTS.Left ) || ( value > BOUNDSCONSTRAINTS.Right ) )
                    throw new ArgumentOutOfRangeException ("X2", string.Format(Resources.LineLocationException, "X2", BOUNDSCONSTRAINTS.Left, BOUNDSCONSTRAINTS.Right)); 
                x2 = value;
                UpdateLocSize();
            }
        }

        [
        DescriptionRes("Desc_Line_Y2"),
        System.ComponentModel.Category("Layout")
        ]
        public float Y2
        {
            get
            {
                return y2;
            }
            set
            {
                // The same vertical range check as Y1 applies to the second end point.
                if ( (value < BOUNDSCONSTRAINTS.Top ) || ( value > BOUNDSCONSTRAINTS.Bottom ) )
                    throw new ArgumentOutOfRangeException ("Y2", string.Format(Resources.LineLocationException, "Y2", BOUNDSCONSTRAINTS.Top, BOUNDSCONSTRAINTS.Bottom)); 
                y2 = value;
                UpdateLocSize();
            }
        }
        #endregion
        #region Inherited Properties
        /// <summary>
        /// Size is hidden from the property grid and from designer serialization, because the end
        /// points carry the line's geometry.
        /// </summary>
        [
        System.ComponentModel.Browsable(false),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
        ]
        public override System.Drawing.SizeF Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }


        /// <summary>
        /// Location is hidden for the same reason as Size. The box is derived from X1, Y1, X2 and
        /// Y2.
        /// </summary>
        [
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
        System.ComponentModel.Browsable(false)
        ]
        public override PointF Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// A line shows no data, so DataField is hidden from the designer, the property grid and
        /// IntelliSense.
        /// </summary>
        [
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
        System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never),
        System.ComponentModel.Browsable(false)
        ]
        public override string DataField
        {
            get
            {
                return base.DataField;
            }
            set
            {
                base.DataField = value;
            }
        }


        /// <summary>
        /// Border is read-only here and hidden everywhere, because a line draws with its own color,
        /// style and weight.
        /// </summary>
        [
        System.ComponentModel.Browsable(false),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
        System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)
        ]
        public override Border Border
        {
            get
            {
                return base.Border;
            }
        }

        #endregion
        #region Drawing
        #region Designer Infrastructure

        /// <summary>
        /// Designer-surface drawing is a no-op for this control.
        /// </summary>
        void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
        {
        }
        #region Render
        void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, Single startPos, Single endPos)
        {
            // The control info holds the rectangle that the end points span, shifted by the page
            // offset.
            RectangleF rect = RectangleF.Empty;
            rect.X = pageOffset.X + Math.Min(this.x1, this.x2);
            rect.Y = pageOffset.Y + Math.Min(this.y1, this.y2);
            rect.Width = Math.Abs(this.x2 - this.x1);
            rect.Height = Math.Abs(this.y2 - this.y1);
            page.ControlInfoBegin(ControlType.Line, this.Name, rect);

            // With LineStyle.None, only the control info rectangle is recorded and nothing is
            // drawn.
            if (lineStyle != LineStyle.None)
            {
                page.ForeColor = lineColor;
                // The cast truncates the weight, so 1.5 gives a pen width of 1 and 0.5 gives 0.
                page.PenWidth = (short)(lineWeight);

                if (lineStyle == LineStyle.Double)
                {
                    // Drawing from (x1, y1) to (x2, y2), not from the box corners, keeps the
                    // line's direction, so a rising diagonal stays rising.
                    page.DrawDoubleLine(pageOffset.X + this.x1, pageOffset.Y + this.y1, pageOffset.X + this.x2, pageOffset.Y + this.y2);
                }
                else
                {
                    // Every other style is cast through byte to PenStyles, which relies on the two
                    // enums sharing numeric values.
                    page.PenStyle = (PenStyles)(byte)LineStyle;
                    page.DrawLine(pageOffset.X + this.x1, pageOffset.Y + this.y1, pageOffset.X + this.x2, pageOffset.Y + this.y2);
                }
            }
        }
        #endregion

        #endregion Designer Infrastructure
        #endregion
        #region ARXmlwriter
        /// <summary>
        /// Converts inches to twips at 1440 per inch, so an x1 of 0.5 is written as "720". Despite
        /// the local names, all four values are end points, not a location and a size.
        /// </summary>
        protected override void WriteBounds(XmlElement controlNode)
        {
            var locX = x1 * 1440f;
            var locY = y1 * 1440f;
            var sizeX = x2 * 1440f;
            var sizeY = y2 * 1440f;

            ARUtils.WriteStringAttr(controlNode, "X1", locX.ToString(CultureInfo.InvariantCulture));
            ARUtils.WriteStringAttr(controlNode, "Y1", locY.ToString(CultureInfo.InvariantCulture));
            ARUtils.WriteStringAttr(controlNode, "X2", sizeX.ToString(CultureInfo.InvariantCulture));
            ARUtils.WriteStringAttr(controlNode, "Y2", sizeY.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Any missing attribute returns false before m_location or m_size is touched. A malformed
        /// number makes Single.Parse throw. On success the two fields hold the end points (X1, Y1)
        /// and (X2, Y2), not a real box.
        /// </summary>
        protected override bool ReadBounds(XmlNode controlNode)
        {
            float  locX, locY;
            float sizeX, sizeY;
            XmlNode attr;
            attr = controlNode.Attributes.GetNamedItem("X1");
            if (attr == null)
                return false;
            locX = Single.Parse(attr.Value, CultureInfo.InvariantCulture);

            attr = controlNode.Attributes.GetNamedItem("Y1");
            if (attr == null)
                return false;
            locY = Single.Parse(attr.Value, CultureInfo.InvariantCulture);

            attr = controlNode.Attributes.GetNamedItem("X2");
            if (attr == null)
                return false;
            sizeX = Single.Parse(attr.Value, CultureInfo.InvariantCulture);

            attr = controlNode.Attributes.GetNamedItem("Y2");
            if (attr == null)
                return false;
            sizeY = Single.Parse(attr.Value, CultureInfo.InvariantCulture);

            // convert from twips to inches
            m_location.X = locX / 1440f;
            m_location.Y = locY / 1440f;
            m_size.Width = sizeX / 1440f;
            m_size.Height = sizeY / 1440f;
            return true;
        }

        /// <summary>
        /// The Type attribute is written before the base data. If the base write fails, nothing
        /// line-specific is written.
        /// </summary>
        protected override bool WriteXml(XmlElement controlNode)
        {
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.Line");
            if (!base.WriteXml(controlNode))
                return false;



            // Only values that differ from their defaults are written. ReadXml resets each value
            // to its default when the attribute is absent, so the round trip holds.
            if (lineColor != System.Drawing.Color.Black)
                ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(lineColor));
            if (lineStyle != LineStyle.Solid)
                ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)lineStyle);

            if (lineWeight != 1f)
                ARUtils.WriteStringAttr(controlNode, "LineWeight", lineWeight.ToString(CultureInfo.InvariantCulture));

            if (anchorBottom)
                ARUtils.WriteBoolAttr(controlNode, "ANCHORB", true);

            return true;
        }

        /// <summary>
        /// The component-changed notification is raised on both the failure and the success path.
        /// </summary>
        protected override bool ReadXml(XmlNode controlNode)
        {
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }

            // calculate x2, y2
            x1 = m_location.X;
            y1 = m_location.Y;
            x2 = m_size.Width;
            y2 = m_size.Height;
            UpdateLocSize();

            Int32 i32 = 0;

            // Each appearance value is reset to its default before the optional read, so a value
            // left from an earlier load cannot survive when its attribute is missing.
            lineColor = System.Drawing.Color.Black ;
            if (XmlNames.ReadInt32(controlNode, "LineColor", ref i32))
                lineColor = ARUtils.RGBIntToColor(i32);
            lineStyle = LineStyle.Solid;
            // The same i32 is reused for the style read, so this must stay inside the if that
            // confirms the read succeeded.
            if (XmlNames.ReadInt32(controlNode, "LineStyle", ref i32))
                lineStyle = (LineStyle)i32;
            lineWeight = 1f;
            XmlNames.ReadSingle(controlNode, "LineWeight", ref lineWeight);
            anchorBottom = false;
            XmlNames.ReadBool(controlNode, "ANCHORB", ref anchorBottom);

            RaiseOnComponentChanged();
            return true;
        }
        #endregion
        #region Serialization
        /// <summary>
        /// The order x1, x2, y1, y2 must match the binary ReadBounds.
        /// </summary>
        protected override void WriteBounds(System.IO.BinaryWriter binWriter)
        {
            binWriter.Write(x1);
            binWriter.Write(x2);
            binWriter.Write(y1);
            binWriter.Write(y2);
        }
        /// <summary>
        /// The flag word is written every time, followed only by the flagged values, in the order
        /// color, style, weight. Color is written as ToArgb, which includes alpha, unlike the RGB
        /// integer used in XML.
        /// </summary>
        protected override void QuickSave(System.IO.BinaryWriter writer)
        {
            base.QuickSave(writer);
            QuickSaveFlags writeFlags = 0;
            if (lineColor != System.Drawing.Color.Black)
                writeFlags |= QuickSaveFlags.LINECOLOR;
            if (lineStyle != LineStyle.Solid)
                writeFlags |= QuickSaveFlags.LINESTYLE;
            if (lineWeight != 1f)
                writeFlags |= QuickSaveFlags.LINEWEIGHT;
            writer.Write((UInt32)writeFlags);
            if ((writeFlags & QuickSaveFlags.LINECOLOR) != 0)
                writer.Write(lineColor.ToArgb());
            if ((writeFlags & QuickSaveFlags.LINESTYLE) != 0)
                writer.Write((Int32)lineStyle);
            if ((writeFlags & QuickSaveFlags.LINEWEIGHT) != 0)
                writer.Write(lineWeight);
        }

        /// <summary>
        /// Reads in the same x1, x2, y1, y2 order that WriteBounds uses, then derives the box and
        /// direction flags from them.
        /// </summary>
        protected override void ReadBounds(System.IO.BinaryReader binReader)
        {
            x1 = binReader.ReadSingle();
            x2 = binReader.ReadSingle();
            y1 = binReader.ReadSingle();
            y2 = binReader.ReadSingle();
            UpdateLocSize();
        }
        /// <summary>
        /// Must read after the base data and in the same color, style, weight order as QuickSave.
        /// Values whose flag is clear fall back to black, solid and 1.
        /// </summary>
        protected override void QuickLoad(System.IO.BinaryReader reader)
        {
            base.QuickLoad(reader);
            QuickSaveFlags readFlags = (QuickSaveFlags)reader.ReadUInt32();
            if ((readFlags & QuickSaveFlags.LINECOLOR) != 0)
                lineColor = ReadColor(reader);
            else
                lineColor = System.Drawing.Color.Black;
            if ((readFlags & QuickSaveFlags.LINESTYLE) != 0)
                lineStyle = (LineStyle)reader.ReadInt32();
            else
                lineStyle = LineStyle.Solid;
            if ((readFlags & QuickSaveFlags.LINEWEIGHT) != 0)
                lineWeight = reader.ReadSingle();
            else
                lineWeight = 1f;
        }
        #endregion
    }
}
