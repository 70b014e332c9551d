using System.Collections;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// A control that displays the contents of another report.
    /// </summary>
    [
    ToolboxBitmap(typeof(Resources), "Resources.SubReport.bmp"),
    DescriptionRes("Desc_SubReport"),
    ToolboxItem(true),
    DefaultProperty("ReportName"),
    DisplayNameFromResource("SubReportDisplayName"),
    DefaultSize(3f, 1f)
    ]
    public sealed class SubReport : ARControl, IControlInternal
    {
        #region Private Fields

        private bool _closeBorder;
        private bool _canGrow = true;
        private bool _canShrink = true;
        private string _reportName;
        private SectionReport _report;
        private Hashtable _reportTable = new Hashtable();

        private object _delayedBindingObject;

        private bool _disposed;

        #endregion

        #region Init

        /// <summary>
        /// Initializes a new instance of the <see cref="SubReport"/> class with default settings.
        /// </summary>
        public SubReport()
        {
            m_size = System.Drawing.SizeF.Empty;
            m_size.Width = 3f;
            m_size.Height = 1f;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the control can preview expand to fit the data it contains.
        /// </summary>
        [
        DefaultValue(true),
        DescriptionRes("Desc_SubReport_CanGrow"),
        Category("Behavior")
        ]
        public bool CanGrow
        {
            get { return _canGrow; }
            set { _canGrow = value; }
        }

        /// <summary>
        /// Gets or sets whether the control can preview shrink to fit the data it contains.
        /// </summary>
        [
        DefaultValue(true),
        Category("Behavior"),
        DescriptionRes("Desc_SubReport_CanShrink")
        ]
        public bool CanShrink
        {
            get { return _canShrink; }
            set { _canShrink = value; }
        }

        /// <summary>
        /// Gets or sets the name of the report to show in the subreport control.
        /// </summary>
        [
        DescriptionRes("Desc_SubReport_ReportName"),
        DefaultValue(null),
        Localizable(true),
        Category("Data")
        ]
        public string ReportName
        {
            get { return _reportName; }
            set { _reportName = value; }
        }

        /// <summary>
        /// Gets or sets the report object to use when showing the contents of the subreport control.
        /// </summary>
        [
        Browsable(false),
        DescriptionRes("Desc_SubReport_Report"),
        Category("Data")
        ]
        public SectionReport Report
        {
            get { return _report; }
            set 
            {
                _report = value;

                // Data that arrived before a report was linked is applied here, once, when a
                // non-null report is assigned.
                if (_delayedBindingObject != null && _report != null)
                {
                    // Only an XmlNodeList is applied; any other deferred object is dropped without
                    // being used.
                    if (_delayedBindingObject is XmlNodeList)
                    {
                        // An existing non-XML data source is not replaced, so the cast below
                        // throws InvalidCastException if the report already has another kind of
                        // source.
                        if (_report.DataSource == null)
                            _report.DataSource = new XMLDataSource();
                        ((XMLDataSource)_report.DataSource).NodeList = (XmlNodeList)_delayedBindingObject;
                    }
                    // Clearing the deferred object keeps it from being applied to a report
                    // assigned later.
                    _delayedBindingObject = null;
                }
            }
        }


        #endregion

        #region Other properties

        /// <summary>
        /// Gets or sets a property used for print all borders
        /// </summary>
        [Browsable(false)]
        public bool CloseBorder
        {
            get { return _closeBorder; }
            set { _closeBorder = value; }
        }

        /// <summary>
        /// Gets or sets the data field of the control.
        /// </summary>
        public override string DataField
        {
            get { return base.DataField; }
            set { base.DataField = value; }
        }

        /// <summary>
        /// Holds data to bind until Report is set; the Report setter consumes and clears it.
        /// </summary>
        internal object DelayedBindingObject
        {
            get { return _delayedBindingObject; }
            set { _delayedBindingObject = value; }
        }

        #endregion

        #region IControlInternal interface implementation

        void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
        {
            // With no report name there is nothing to show, so the placeholder is left blank.
            if (string.IsNullOrEmpty(this.ReportName))
                return;

            RectangleF cr = new RectangleF(m_location, m_size);
            cr.Offset(offsetP);
            using (Font fnt = new Font("Arial", 10, FontStyle.Regular))
            {
                RText t = new RText(this.ReportName, fnt, Color.Black);
                t.Alignment = TextAlignment.Left;
                t.VertAlignment = VerticalTextAlignment.Top;
                t.MultiLine = true;
                t.RightToLeft = false;
                t.CharacterSpacing = 0;
                t.LineSpacing = 0;
                // Shrinks the drawing rectangle by PADDING on each side, scaled per axis, so the
                // name does not touch the control edge.
                cr.Inflate(-PADDING * xMultiplier, -PADDING * yMultiplier);
                t.FormatText(cache, cr.Width);
                // The formatted flag is reset after FormatText, which makes Render lay the text
                // out again inside the rectangle it is given.
                t.m_bFormatted = false;
                t.Render(cache, cr);
            }
        }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless, so the linked report is disposed at
            // most once.
            if (!this._disposed)
            {
                // The linked report is owned by this control and is disposed only on an explicit
                // Dispose, not from a finalizer.
                if (disposing && _report != null)
                {
                    ((IDisposable)_report).Dispose();
                    _report = null;
                }

                base.Dispose(disposing);
                this._disposed = true;
            }
        }

        /// <summary>
        /// Write the XML for this Section to the XmlElement
        /// </summary>
    protected override bool WriteXml(XmlElement controlNode)
    {
        // The type attribute is written before the base data so it is present even when the base
        // write fails.
        ARUtils.WriteStringAttr(controlNode, "Type", "AR.Subreport");

        if (!base.WriteXml(controlNode))
            return false;

        // Only values that differ from the defaults are written; ReadXml resets to those defaults,
        // so the missing attributes round-trip.
        if (!this._canGrow)
            ARUtils.WriteBoolAttr(controlNode, "CanGrow", false);

        if (!this._canShrink)
            ARUtils.WriteBoolAttr(controlNode, "CanShrink", false);


        if (this._reportName != null)
            ARUtils.WriteStringAttr(controlNode, "ReportName", this._reportName);

        return true;
    }

    /// <summary>
    /// Reads the XML and properties of this control from the control node.
    /// </summary>
    protected override bool ReadXml(XmlNode controlNode)
    {
        // The change notification is raised even when the base read fails, so designers still
        // refresh.
        if (!base.ReadXml(controlNode))
        {
            this.RaiseOnComponentChanged();
            return false;
        }

        // Defaults are restored first because the reads below change the field only when the
        // attribute is present.
        this._canGrow = true;
        this._canShrink = true;
        this._reportName = null;

        XmlNames.ReadBool(controlNode, "CanGrow", ref this._canGrow);
        XmlNames.ReadBool(controlNode, "CanShrink", ref this._canShrink);
        XmlNames.ReadString(controlNode, "ReportName", ref this._reportName);

        this.RaiseOnComponentChanged();

        return true;
    }

        #endregion

        /// <summary>
        /// Stores the current bounds so the original height can still be read after the control has
        /// grown or shrunk.
        /// </summary>
        internal void CacheBounds()
        {
            _cachedBounds = GetBounds();
        }
        /// <summary>
        /// Returns an empty height until CacheBounds has been called.
        /// </summary>
        internal float GetOrigHeight()
        {
            return _cachedBounds.Height;
        }
        private RectangleF _cachedBounds;
    }
}
