/*
 * Defines a report control that embeds another SectionReport, named by ReportName. It saves
 * CanGrow, CanShrink and ReportName as XML attributes, draws only the report name as text, and
 * owns the nested report, disposing it with itself. An XmlNodeList can be stored in
 * DelayedBindingObject before a report exists; assigning Report later makes it the report's XML
 * data source.
 */
using System.ComponentModel;
using System;
using System.Collections;
using GrapeCity.QuaveRen.Data;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	[
	DefaultProperty("ReportName"),
	ToolboxItem(false), ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources), "Resources.SubReport.bmp"),
	GrapeCity.QuaveRen.Controls.Design.DefaultSize(3f, 1f),
	DisplayNameFromResource("SubReportDisplayName"),
	DescriptionRes("Desc_SubReport")
	]
	public sealed class SubReport : ARControl, IControlInternal
	{
		private bool _canGrow = true;
		private bool _canShrink = true;
		private object _delayedBindingObject;
		private bool _disposed = false;
		private SectionReport _report;
		private string _reportName;
		private RectangleF _cachedBounds;
		private bool _closeBorder;
		private Hashtable _reportTable = new Hashtable( );
		

		/// <summary>
		/// Starts at 3 by 1, matching the DefaultSize attribute on the class.
		/// </summary>
		public SubReport()
		{
			m_size = SizeF.Empty;
			m_size.Width = (3.0f);
			m_size.Height = (1.0f);
		}

		[Category("Behavior"), DefaultValue(true)]
		[DescriptionRes("Desc_SubReport_CanGrow")]
		public bool CanGrow
		{
			get
			{
				return _canGrow;
			}
			set
			{
				_canGrow = value;
			}
		}
		[Category("Behavior"), DefaultValue(true)]
		[DescriptionRes("Desc_SubReport_CanShrink")]
		public bool CanShrink
		{
			get
			{
				return _canShrink;
			}
			set
			{
				_canShrink = value;
			}
		}
		[Category("Data"), Localizable(true), DefaultValue(null)]
		[DescriptionRes("Desc_SubReport_ReportName")]
		public string ReportName
		{
			get
			{
				return _reportName;
			}
			set
			{
				_reportName = value;
			}
		}

		[
		Category("Data"),
		Browsable(false),
		DescriptionRes("Desc_SubReport_Report")
		]
		public SectionReport Report
		{
			get
			{
				return _report;
			}
			set
			{
				_report = value;
				// Binding waits until both a pending object and a report exist; an XmlNodeList
				// becomes the NodeList of the report's data source, and an XMLDataSource is
				// created when none is set.
				if (_delayedBindingObject != null && _report != null)
				{
					if (_delayedBindingObject is XmlNodeList)
					{
						if (_report.DataSource == null)
							_report.DataSource = new XMLDataSource();
						((XMLDataSource)_report.DataSource).NodeList = (XmlNodeList)_delayedBindingObject;
					}
					// Cleared whether or not it was applied, so a pending object is used by at
					// most one Report assignment.
					_delayedBindingObject = null;
				}
			}
		}

		[Browsable(false)]
		public bool CloseBorder
		{
			get
			{
				return _closeBorder;
			}
			set
			{
				this._closeBorder = value;
			}
		}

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

		internal object DelayedBindingObject
		{
			get
			{
				return _delayedBindingObject;
			}
			set
			{
				_delayedBindingObject = value;
			}
		}

		#region IControlInternal Members

		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			// With no name there is nothing to draw.
			if (string.IsNullOrEmpty(ReportName))
				return;
			RectangleF r = new RectangleF(m_location, m_size);
			r.Offset(offsetP);
			using (Font f = new Font("Arial", 10, FontStyle.Regular))
			{
				RText rt = new RText(ReportName, f, Color.Black);

				rt.Alignment = TextAlignment.Left;
				rt.VertAlignment = VerticalTextAlignment.Top;
				rt.MultiLine = true;
				rt.RightToLeft = false;
				rt.CharacterSpacing = 0;
				rt.LineSpacing = 0;

				// Text is placed inside the bounds, inset by the padding scaled separately on each
				// axis.
				r.Inflate(-PADDING * xMultiplier, -PADDING * yMultiplier);
				rt.FormatText(cache, r.Width);
				rt.m_bFormatted = false; // it makes to recalculate  positon of characters while rendering. And prevent usage of cached metrix that can be damaged by GraphicsCache
				rt.Render(cache, r);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated calls do nothing; the nested report is released only when
			// disposing is true.
			if (!_disposed)
			{
				if (disposing)
				{
					if (_report != null)
					{
						_report.Dispose();
						_report = null;
					}
				}
				base.Dispose(disposing);
				_disposed = true;
			}
		}

		#region Save -  Load

		protected override bool WriteXml(XmlElement controlNode)
		{
			// The type tag is written before the base attributes, and it stays in place even when
			// the base write fails and false is returned.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Subreport");
			if (!base.WriteXml(controlNode))
				return false;
			// Only non-default values are written, which is why ReadXml resets each field to its
			// default before reading the attribute.
			if (!_canGrow) ARUtils.WriteBoolAttr(controlNode, "CanGrow", false);
			if (!_canShrink) ARUtils.WriteBoolAttr(controlNode, "CanShrink", false);
			if (_reportName != null) ARUtils.WriteStringAttr(controlNode, "ReportName", _reportName);
			return true;
		}

		protected override bool ReadXml(XmlNode controlNode)
		{
			// The change notification is raised even when the base read fails.
			if (!base.ReadXml(controlNode))
			{
				// notify VSD to fix names duplication
				RaiseOnComponentChanged();
				return false;
			}
			_canGrow = true;
			XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);
			_canShrink = true;
			XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);
			_reportName = null;
			XmlNames.ReadString(controlNode, "ReportName", ref _reportName);
			// notify VSD to fix names duplication
			RaiseOnComponentChanged();
			return true;
		}
		#endregion

		internal void CacheBounds()
		{
			_cachedBounds = GetBounds();
		}
		/// <summary>
		/// Returns the height captured by the last CacheBounds call, or 0 if it was never called.
		/// </summary>
		internal float GetOrigHeight()
		{
			return _cachedBounds.Height;
		}
	}
}
