/*
 * Defines a vertical line control that spans sections: setting either end moves the other end to
 * the same X. It tags its XML with a type name and hides the inherited Border property from tools.
 * It also declares an invisible positional control of near-zero size that holds an identity and
 * draws nothing.
 */
using System;
using System.Drawing.Design;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.SectionReportModel;
using Font = System.Drawing.Font;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Represents the CrossSectionLine control.
    /// </summary>
    [DefaultProperty("Enabled"), ToolboxBitmap(typeof(Resources), "Resources.CrossSectionLine.bmp")]
    [DescriptionRes("Desc_CrossSectionLine")]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.CrossSectionLineDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
    [DisplayNameFromResource("CrossSectionLineDisplayName"),System.ComponentModel.ToolboxItem(true)]
    public sealed class CrossSectionLine : CrossSectionControl
    {
        /// <summary>
        /// Initializes a new instance of the CrossSectionLine class.
        /// </summary>
        public CrossSectionLine()
            : base()
        {
        }

        /// <summary>
        /// Moves End to the new start's X so the line stays vertical; the assignment is skipped
        /// when the X already matches.
        /// </summary>
        protected override void SetStartImpl(PointF start)
        {
            base.SetStartImpl(start);
            if (End.X != start.X) End = new PointF(start.X, End.Y);
        }

        /// <summary>
        /// Mirror of SetStartImpl: aligns Start to the new end's X.
        /// </summary>
        protected override void SetEndImpl(PointF end)
        {
            base.SetEndImpl(end);
            if (end.X != Start.X) Start = new PointF(end.X, Start.Y);
        }

        /// <summary>
        /// Writes the Type attribute before the base control's data and returns whatever the base
        /// write reports.
        /// </summary>
        protected override bool WriteXml(XmlElement controlNode)
        {
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.CrossSectionLine");
            return base.WriteXml(controlNode);
        }

        /// <summary>
        /// Border stays readable but is hidden from the property grid, code editors and designer
        /// serialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Border Border { get { return base.Border; } }
    }
}

namespace GrapeCity.QuaveRen.Controls
{
    /// <summary>
    /// Marker control: invisible, 0 wide and 0.00001 tall, so it takes no visible space while
    /// holding the identity given at construction.
    /// </summary>
    internal class CrossSectionPosition : ARControl, IControlInternal
    {
        private readonly int _controlIdentity;

        internal CrossSectionPosition(int identity)
        {
            Visible = false;
            m_size = new SizeF(0f, 0.00001f);
            _controlIdentity = identity;
        }

        public int ControlIdentity
        {
            get { return _controlIdentity; }
        }

        /// <summary>
        /// Both explicit interface methods and the public Draw and internal Render overloads have
        /// empty bodies, so nothing is painted for this control.
        /// </summary>
        void IControlInternal.Draw(GrapeCity.QuaveRen.Controls.Design.IARControlSite controlSite, GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, PointF offsetP)
        {
        }

        void IControlInternal.Render(GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, GrapeCity.QuaveRen.Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
        {
        }

        public void Draw(GrapeCity.QuaveRen.Controls.Design.IARControlSite surface, GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, PointF offset)
        {

        }
        internal void Render(GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache gRef, GrapeCity.QuaveRen.Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
        {
        }
    }
}
