using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Provides an embedded section report.
	/// </summary>
    [ToolboxBitmap(typeof(Resources), "Resources.SubReport.bmp"), DefaultProperty("ReportName"), 
     DefaultSize(3,1), DescriptionRes("Desc_SubReport"), ToolboxItem(false), DisplayNameFromResource("SubReportDisplayName")
    ]
	public sealed class SubReport : ARControl, IControlInternal
	{
		private RectangleF _cachedBounds;
		private bool _closeBorder;
		private bool _canGrow = true;
		private bool _canShrink = true;
		private object _delayedBindingObject = null;
		private bool _disposed = false;
		private SectionReport _report = null;
		private string _reportName = null;
		private Hashtable _reportTable = new Hashtable();

        /// <summary>
        /// Initializes a new instance of the SubReport class.
        /// </summary>
        public SubReport() : base()
		{
			m_size = SizeF.Empty;
			this.m_size.Width = 3f;
			this.m_size.Height = 1f;
		}

		/// <summary>
		/// Specifies whether to allow the control to grow to fit its contents.
		/// </summary>
        [
        DescriptionRes("Desc_SubReport_CanGrow"), Category("Behavior"), DefaultValue(true)
        ]
		public bool CanGrow
		{
			get { return this._canGrow; }
			set { this._canGrow = value; }
		}

		/// <summary>
		/// Specifies whether to allow the control to shrink to fit its contents.
		/// </summary>
        /// <include file='.\Doc\SubReport.uex' path='doc/ShrinkProp/*' />
        [
        DescriptionRes("Desc_SubReport_CanShrink"), Category("Behavior"), DefaultValue(true)
        ]
        public bool CanShrink
		{
			get { return this._canShrink; }
			set { this._canShrink = value; }
		}

		/// <summary>
		/// Specifies the name of the report contained in the control.
		/// </summary>
		[
        DefaultValue(null), Localizable(true), DescriptionRes("Desc_SubReport_ReportName"), Category("Data")
        ]
        public string ReportName
		{
			get { return this._reportName; }
			set { this._reportName = value; }
		}

		/// <summary>
		/// Sets a <see cref="SectionReport"/> object contained in the control.
		/// </summary>
		[
		Browsable(false),  DescriptionRes("Desc_SubReport_Report"), Category("Data")
		]
		public SectionReport Report
		{
			get { return this._report; }
			set 
			{
				this._report = value;
				//keep consistancy we report is set and we has xmldatasource waited for data, apply this data to newly set report.
				if (this._delayedBindingObject != null && this._report != null) 
				{
					// Only an XmlNodeList is applied; any other pending object is dropped unused
					// when the field is cleared below.
					if (this._delayedBindingObject is XmlNodeList)
					{
						// A report without a data source gets a new XMLDataSource; an existing one
						// is assumed to be an XMLDataSource and the cast throws if it is not.
						if (this._report.DataSource == null)
							_report.DataSource = new XMLDataSource();
						((XMLDataSource)this._report.DataSource).NodeList = (XmlNodeList)_delayedBindingObject;
					}
					// The pending data is applied at most once, to the first non-null report set
					// after it was stored.
					_delayedBindingObject = null;
				}
			}
		}

        /// <summary>
        /// Indicates whether it is necessary to close right border of sub report
        /// </summary>
		[Browsable(false)]
        public bool CloseBorder
		{
			get{ return this._closeBorder; }
			set{ this._closeBorder = value; }
		}

        /// <summary>
        /// Gets the DataField binding for the <see cref="ARControl"/>.
        /// </summary>
		public override string DataField
		{
			get{ return base.DataField;}
			set{ base.DataField = value;}
		}

        /// <summary>
        /// A delayed binding helper.
        /// The delayed binding affects the xml data source only; it is applied once the report is set.
        /// </summary>
        internal object DelayedBindingObject
		{
			get { return this._delayedBindingObject; }
			set { this._delayedBindingObject = value; }
		}
        
		#region IControlInternal interface
		void IControlInternal.Draw(IARControlSite controlSite, GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, PointF offsetP)
		{
			// With no report name there is nothing to draw, so the control leaves the design
			// surface untouched.
			if (String.IsNullOrEmpty(this.ReportName))
			{
				return;
			}			
			RectangleF r = new RectangleF(m_location, m_size);
			r.Offset(offsetP);

            // The font is created per call and disposed when drawing ends.
            using (Font font = new Font("Arial", 10, System.Drawing.FontStyle.Regular))
            {
                var rText = new RText(this.ReportName, font, Color.Black)
                {
                    Alignment = TextAlignment.Left,
                    VertAlignment = VerticalTextAlignment.Top,
                    MultiLine = true,
                    RightToLeft = false,
                    CharacterSpacing = 0f,
                    LineSpacing = 0f
                };
                // PADDING is scaled by xMultiplier and yMultiplier before shrinking the box, so
                // the name is drawn inside the control's edges on both axes.
                r.Inflate(-PADDING*xMultiplier, -PADDING*yMultiplier);
                rText.FormatText(cache, r.Width);
                // The formatted flag is reset after FormatText so Render does not reuse the cached
                // layout as already final.
                rText.m_bFormatted = false;
                rText.Render(cache, r);
            }
        }
		#endregion

		/// <summary>
		/// Clears the resources used by the SubReport.
		/// </summary>
		/// <param name="disposing">Specify True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!this._disposed)
			{
				// The embedded report is released only on explicit disposal, not from a finalizer.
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
		/// Serializes the <see cref="SubReport"/> to the given XML element.
		/// </summary>
		/// <param name="controlNode"></param>
		/// <returns></returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The type attribute is written before the base data, so it is present even when the
			// base write fails.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Subreport");

			if (!base.WriteXml(controlNode))
			{
				return false;
			}

			// CanGrow and CanShrink are written only when false; ReadXml treats a missing
			// attribute as true, so the default round-trips.
			if (!this._canGrow)
			{
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", false);
			}
			if (!this._canShrink)
			{
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", false);
			}
			
			// A null name writes no attribute, which ReadXml reads back as null.
			if (_reportName != null)
			{
				ARUtils.WriteStringAttr(controlNode, "ReportName", this._reportName);
			}
			return true;
		}

		/// <summary>
		/// Deserializes the <see cref="SubReport"/> from the given XML node.
		/// </summary>
		/// <param name="controlNode"></param>
		/// <returns></returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			// Listeners are notified even when the base read fails and the fields below stay
			// unchanged.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Each field is reset to its default first, so a missing attribute yields the default
			// rather than the value held before the read.
			this._canGrow = true;
			XmlNames.ReadBool(controlNode, "CanGrow", ref this._canGrow);
			this._canShrink = true;
			XmlNames.ReadBool(controlNode, "CanShrink", ref this._canShrink);
			this._reportName = null;
			XmlNames.ReadString(controlNode, "ReportName", ref this._reportName);
			RaiseOnComponentChanged();
			return true;
		}

        /// <summary>
        /// Stores the current bounds so GetOrigHeight can return the height from this moment even
        /// after the bounds change.
        /// </summary>
        internal void CacheBounds()
        {
            this._cachedBounds = GetBounds();
        }

        internal float GetOrigHeight()
        {
            return this._cachedBounds.Height;
        }
	}
}
