/*
 * Models one band of a banded report: it owns its controls, persists its properties and holds the
 * mutable state a layout run needs. During a run FireFormat runs compiled control scripts and
 * rebuilds subreport proxies. SR_QueryLayout drives each subreport and resizes controls and
 * Height, CalcSplitPoint and SmartCut pick cut positions from sorted break and span lists, and
 * Render draws one slice. The cached EngineControls order is shared by SaveControlData,
 * LoadControlData and NewIdentity. BackupData and RestoreData snapshot fields plus a binary
 * stream, with proxy hashtables carrying references the stream cannot hold. WriteXml and
 * XMLReadAttributes mirror each other and mostly omit default values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Data;
using System.Security;
using DataDynamics.JaldaFen.DDExpression;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Summary description for Section.  Base class for all report sections.
	/// </summary>
	[ToolboxItem(false), System.ComponentModel.Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportSectionDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)), DefaultProperty("Name"), DefaultEvent("Format"), DescriptionRes("Desc_Section")]
	public class Section : System.ComponentModel.IComponent, IDisposable, IPersistSection
	{
		/// <summary>
		/// The public constructor gives every section created without an explicit type the Detail
		/// type, which is also the value TypeNameToType falls back to.
		/// </summary>
		public Section() : this(Document.Section.SectionType.Detail)
		{
		}

		internal Section(Document.Section.SectionType type)
		{
			// Enum.IsDefined rejects integers cast to the enum that match no named member, so a
			// section can never hold a type that WriteXml's switch would not recognise.
			if (!Enum.IsDefined(typeof(Document.Section.SectionType), type))
				throw new InvalidEnumArgumentException("type", (int)type, typeof(Document.Section.SectionType));
			m_type = type;
			m_bUpdateTotalsDelayed = false;
			m_totalsInfo = null;
			m_savedGroupValue = null;

			// Both hashtables live for the section's whole lifetime. SaveSubReportProxies fills
			// them keyed by proxy id, and LoadSubReportProxies reads them back to reattach the
			// report and the SubReport control to a restored proxy, because those references
			// cannot go into the binary stream.
			m_proxyHash = new Hashtable();
			m_proxyHash2 = new Hashtable();

			// The three collections all belong to this section: designer controls, controls added
			// at run time through AddVirtualControl, and the merged cache that EngineControls
			// rebuilds from the other two.
			m_controls = new ControlCollection(this);
			_virtualControls = new ControlCollection(this);
			_cachedControlCollection = new ControlCollection(this);

			// The static counter numbers sections in creation order across the whole process, so
			// the first section gets 0, the next 1, and so on. Identity passes this number to the
			// draw context in GetDrawContext.
			_identity = _controlsCount;
			_controlsCount++;
		}

		private readonly Document.Section.SectionType m_type;

		internal bool SubReportReadyExecuted { get { return _subReportReadyExecuted; } }

		#region Dispose

		#region IDisposable Members
		/// <summary>
		/// Implement IDisposable.
		/// <para>Do not make this method {Overridable} (virtual in C#) or a derived 
		/// class can inadvertently override it.</para>
		/// </summary>
		public void Dispose()
		{
			// Dispose(true) does the work, and SuppressFinalize is called afterwards so the
			// runtime does not also queue the object for finalization.
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion

		bool _disposed;

		protected virtual void Dispose(bool disposing)
		{
			// Work happens only for an explicit dispose that has not run before. A second call, or
			// a call with disposing false, does nothing. The three owned collections are disposed
			// before Disposed is raised, so handlers see a section whose controls are already
			// gone.
			if (disposing && !_disposed)
			{
				m_controls.Dispose();
				_virtualControls.Dispose();
				_cachedControlCollection.Dispose();
				_disposed = true;
				if (Disposed != null)
					Disposed(this, System.EventArgs.Empty);
			}
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
		public event System.EventHandler Disposed;
		#endregion

		#region Properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISite Site {
			get { return _site; }
			set { _site = value; }
		}
        private ISite _site = null;

		[Browsable(false)]
		public bool IsRepeated
		{
			get { return _isRepeated; }
		}

		string _name;
		[Browsable(false)]
		public string Name { 
			get 
			{
				// While sited, the site's name is the source of truth and is copied into _name on
				// every read, so a rename made through the designer site shows up here without the
				// setter running.
				string result = _name;
				if (_site != null)
					result = _name = _site.Name;
				return result; 
			}
			set 
			{
				// Nothing happens when the name is unchanged. Once attached to a report, an
				// unsited section must pass ValidateControlName, and every attached section must
				// pass ValidateSiteName, which rejects names another report component already
				// uses. Both failures throw ReportException with the InvalidReport error code
				// before _name changes.
				if (_name != value)
				{
					if (_report != null && _site == null)
					{
						if (!_report.ValidateControlName(value))
						{
							var ex = new ReportException("Invalid Section Name: " + value); ;
							ex.ErrorCode = ReportProcessingError.InvalidReport;
							throw ex;
						}
					}
					if (_report != null && !_report.ValidateSiteName(this, value))					{
						var ex = new ReportException(
							"Invalid Section Name: "
							+ value
							+ ".  Report component already exists with that name."
							); ;
						ex.ErrorCode = ReportProcessingError.InvalidReport;
						throw ex;
					}
					_name = value;
					// The site's name is written only when it differs. This avoids a redundant
					// rename on the site when the value came from the site in the first place.
					if (_site != null)
						if (_site.Name != _name)
							_site.Name = _name;
				}
			}
		}

		#region report обработка
		/// <summary>
		/// While true, OnControlAdded and OnControlRemoved swallow their events, so filling the
		/// collection during load does not notify subscribers.
		/// </summary>
		internal bool Loading { get; set; }

		internal SectionReport _report;

		#region Control Processing
		ControlCollection m_controls;
		ControlCollection _virtualControls;
		ControlCollection _cachedControlCollection;

		/// <summary>
		/// These two fields hold the Version values of Controls and _virtualControls as they were
		/// at the last rebuild of _cachedControlCollection. A mismatch with either one triggers a
		/// rebuild.
		/// </summary>
		int _virtualControlsVersion;
		int _controlsVersion;

		static int _controlsCount;
		readonly int _identity;

		/// <summary>
		/// The merged list is rebuilt only when either source collection's Version has moved since
		/// the last rebuild. Designer controls always come first, then virtual controls, so with
		/// three designer controls and one virtual control the virtual one sits at index 3.
		/// Index-based code such as SaveControlData and LoadControlData depends on this order
		/// staying the same between calls.
		/// </summary>
		internal ControlCollection EngineControls
		{
			get
			{
				if (_controlsVersion != Controls.Version || _virtualControls.Version != _virtualControlsVersion)
				{
					_cachedControlCollection.Clear();
					foreach (ARControl control in Controls)
						_cachedControlCollection.AddWithoutNameCheck(control);
					foreach (ARControl control in _virtualControls)
						_cachedControlCollection.AddWithoutNameCheck(control);
					_controlsVersion = Controls.Version;
					_virtualControlsVersion = _virtualControls.Version;
				}
				return _cachedControlCollection;
			}
		}

		/// <summary>
		/// The control goes into the virtual collection only. EngineControls includes it after it
		/// notices that the virtual collection's Version differs from the cached value.
		/// </summary>
		internal void AddVirtualControl(ARControl control)
		{
			_virtualControls.Add(control);
		}

		#endregion

		internal void OnControlAdded(ARControlEventArgs controlEventArgs)
		{
			// Subscribers are notified only outside loading, which keeps a bulk read from raising
			// one event per control.
			if (!Loading && ControlAdded != null)
				ControlAdded(this, controlEventArgs);
		}
		internal void OnControlRemoved(ARControlEventArgs controlEventArgs)
		{
			if (!Loading && ControlRemoved != null)
				ControlRemoved(this, controlEventArgs);
		}
		[DescriptionRes("Desc_Section_ControlAdded")]
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
		public event ARControlEventHandler ControlAdded;
		[DescriptionRes("Desc_Section_ControlRemoved")]
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
		public event ARControlEventHandler ControlRemoved;

		/// <summary>
		/// Set-only: the style sheet is handed straight to the control collection and the section
		/// keeps no copy of it.
		/// </summary>
		internal MivoVia.StyleSheet StyleSheet
		{
			set
			{
				Controls.SetStyleSheet(value);
			}
		}

		#endregion
		#endregion

		[DescriptionRes("Desc_Section_Format")]
		public event System.EventHandler Format;

		[DescriptionRes("Desc_Section_BeforePrint")]
		public event System.EventHandler BeforePrint;

		[DescriptionRes("Desc_Section_AfterPrint")]
		public event System.EventHandler AfterPrint;

		[Browsable(false)]
		internal void RaiseFormat()
		{
			// Handlers receive null rather than EventArgs.Empty as the event argument, unlike
			// BeforePrint and AfterPrint.
			if (Format != null)
				Format(this, null);
		}

		internal static Document.Section.SectionType TypeNameToType(string typeName)
		{
			// Matching is exact and case-sensitive. Any other string, including "detail" in lower
			// case or null, falls through to Detail.
			switch (typeName)
			{
				case "Detail":
					return Document.Section.SectionType.Detail;
				case "PageHeader":
					return Document.Section.SectionType.PageHeader;
				case "PageFooter":
					return Document.Section.SectionType.PageFooter;
				case "ReportHeader":
					return Document.Section.SectionType.ReportHeader;
				case "ReportFooter":
					return Document.Section.SectionType.ReportFooter;
				case "GroupHeader":
					return Document.Section.SectionType.GroupHeader;
				case "GroupFooter":
					return Document.Section.SectionType.GroupFooter;
			}
			return Document.Section.SectionType.Detail;
		}

		[Category("Behavior"), DescriptionRes("Desc_Section_Type")]
		public Document.Section.SectionType Type
		{
			get { return m_type; }
		}

		[Category("Behavior"), DescriptionRes("Desc_Section_Visible"), DefaultValue(true)]
		public bool Visible {
			get { return m_bVisible; }
			set { m_bVisible = value; }
		}
		private bool m_bVisible = true;

		[Category("Layout"), DescriptionRes("Desc_Section_Height")]
        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultSectionHeight", typeof(float))]
        public float Height {
			get { return m_height; }
            set
            {
                // The range check applies only while the report is not running. At design time -1
                // or 10001 throws. During a run any value is accepted, negatives are clamped to 0
                // by the line below, and values above MAX_HEIGHT are stored as given.
                if (!SectionReport.IsRunning(_report))
                {
                    if (value < 0 || value > MAX_HEIGHT)
                    {
                        throw new ArgumentOutOfRangeException("Height", string.Format(Resources.SectionHeightException, "Height", 0, MAX_HEIGHT));
                    }
                }
                m_height = Math.Max(value, 0);
            }
		}
		/// <summary>
		/// The default height is parsed from a resource string with the invariant culture, so a
		/// comma-decimal locale does not change the value.
		/// </summary>
		internal protected float m_height = float.Parse(GrapeCity.QuaveRen.Resources.DefaultSectionHeight, System.Globalization.CultureInfo.InvariantCulture);
		internal const float MAX_HEIGHT = 10000f;

		internal bool _bShapeLocked;

		internal bool m_bColumnLayout = true;

		internal bool m_bPrintAtBottom;
		internal bool m_bUnderlayNext;

		internal int m_columnCount = DEFAULT_COLUMNCOUNT;
		internal RepeatStyle m_repeatStyle = DEFAULT_REPEATSTYLE;
		internal ColumnDirection m_colDirection = DEFAULT_COLUMNDIRECTION;
		internal float m_columnSpacing = DEFAULT_COLUMNSPACING;
		protected bool _repeatToFill;

		internal string m_dataField = null;
		internal GroupKeepTogether m_grpKeepTogether = DEFAULT_GRPKEEPTOGETHER;
		internal bool m_columnGrpKeepTogether = DEFAULT_COLUMNGRPKEEPTOGETHER;

		private Color m_backColor = Color.Transparent;

		internal NewPage m_newPage = DEFAULT_NEWPAGE;
		internal NewColumn m_newColumn = DEFAULT_NEWCOLUMN;
		internal bool m_bKeepTogether = DEFAULT_KEEPTOGETHER;
		private bool m_bCanGrow = true;
		private bool m_bCanShrink;
		internal const int DEFAULT_COLUMNCOUNT = 1;
		internal const ColumnDirection DEFAULT_COLUMNDIRECTION = ColumnDirection.DownAcross;
		internal const float DEFAULT_COLUMNSPACING = 0f;
		internal const GroupKeepTogether DEFAULT_GRPKEEPTOGETHER = GroupKeepTogether.None;
		internal const bool DEFAULT_COLUMNGRPKEEPTOGETHER = false;
		internal const RepeatStyle DEFAULT_REPEATSTYLE = RepeatStyle.None;
		internal const NewPage DEFAULT_NEWPAGE = NewPage.None;
		internal const NewColumn DEFAULT_NEWCOLUMN = NewColumn.None;
		internal const bool DEFAULT_KEEPTOGETHER = false;
		internal const bool DEFAULT_CANSHRINK = false;
		internal const bool DEFAULT_CANGROW = true;

		/// <summary>
		/// Null until a value is assigned, which FireFormat does with the section's layout
		/// location. ResetCurrentLocation sets it back to null.
		/// </summary>
		private System.Nullable<PointF> _currentLocation;
		[Category("Layout"), Browsable(false)]
		[DescriptionRes("Desc_Section_CurrentLocation")]
		public System.Drawing.PointF CurrentLocation
		{
			get
			{
				// With the report not in progress and no stored location, this throws with a
				// descriptive message. If the report is in progress but no location was stored,
				// reading Value on the empty nullable throws InvalidOperationException as well,
				// only without that message.
				if (_report.State != SectionReport.ReportState.InProgress && !_currentLocation.HasValue)
				{
					throw new System.InvalidOperationException(GrapeCity.QuaveRen.Resources.Desc_Section_CurrentLocation_ErrorMessage);
				}
				return _currentLocation.Value;
			}
			internal set
			{
				_currentLocation = value;
			}
		}

		internal void ResetCurrentLocation()
		{
			_currentLocation = null;
		}

		[Category("Appearance"), DefaultValue(typeof(Color), "Transparent"),
		TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)), DescriptionRes("Desc_Section_BackColor")]
		public Color BackColor {
			get { return m_backColor; }
			set {
				if (m_backColor == value)
					return;
				m_backColor = value;
			}
		}

		[DescriptionRes("Desc_Section_CanGrow"), Category("Behavior"), DefaultValue(true)]
		public bool CanGrow {
			get { return m_bCanGrow; }
			set { m_bCanGrow = value; }
		}

		[Category("Behavior"), DefaultValue(false), DescriptionRes("Desc_Section_CanShrink")]
		public bool CanShrink {
			get { return m_bCanShrink; }
			set { m_bCanShrink = value; }
		}

		#region Children
		[Browsable(false), DescriptionRes("Desc_Section_Controls"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ControlCollection Controls
		{
			get { return m_controls; }
		}
		#endregion

		#region Rendering Logic
		#region Constants
		#endregion
		#region Members
		internal bool _bFormatCompleted = false;
		internal bool _isRepeated;
		internal int m_groupIndex = 0;
		internal bool m_bIsRepeating;
		internal bool m_bNeedsFixUp = false;
		internal bool m_bGlobalNeedsFixUp = false;

		/// <summary>
		/// -1 means no subreport split position has been found. SR_QueryLayout resets it to -1 on
		/// each call and then raises it to the lowest point that visible subreports occupy.
		/// </summary>
		internal float m_subReportSplitPos = -1;
		internal bool m_subReportSplitTopOfReport = true;
		internal byte m_layoutAction = 7;
		/// <summary>
		/// SR_QueryLayout uses this as the lower bound for Height when the section may not shrink
		/// and its subreports end above it.
		/// </summary>
		internal float m_cachedHeight;

		internal GrapeCity.QuaveRen.Layout.PageLayout.CSectionData m_backupData;
		internal bool m_bBackup = false;

		internal object m_savedGroupValue;
		internal ArrayList m_spanList = null;
		internal List<float> m_breakList = null;
		internal ArrayList m_totalsInfo = null;

		/// <summary>
		/// Starts true so the first CalcSplitPoint call builds the span list. PrepareSpanList
		/// clears it after each rebuild.
		/// </summary>
		internal bool SpanListDirty = true;
		private bool m_fDirty;

		/// <summary>
		/// m_optSize1 is the current length of the three scratch arrays used by
		/// SubReportProcessCanGrow. The arrays are reallocated only when a call needs more entries,
		/// so they never shrink between calls.
		/// </summary>
		private int m_optSize1;
		private SizeF[] m_pSizeArray;
		private bool[] m_bChangedArray;
		private float[] m_pShiftAmount;

		private ArrayList m_subReports;
		private readonly Hashtable m_proxyHash;
		private readonly Hashtable m_proxyHash2;

		private DDScripting m_scriptEngine;
		private DataDynamics.JaldaFen.DDExpression.Expression m_groupValueScriptExpression = null;
		private ArrayList m_controlScriptExpression = null;
		private ArrayList m_controlScriptTarget;
		internal bool m_bUpdateTotalsDelayed = false;
		#endregion

		internal void SetDirty(bool flag)
		{
			m_fDirty = flag;
		}

		public void SizeToFit() 
		{
			// The parameterless form allows the section to shrink as well as grow.
			SizeToFit(true);
		}

		public void SizeToFit(bool bAllowShrink) 
		{
			// newHeight becomes the lowest point any control reaches. For a line it is the lower
			// end plus LineWeight / 72 / 2, so a line with Y1 0.5, Y2 1 and weight 3 gives 1 +
			// 3/144 ≈ 1.0208. For a PageBreak it is its Y plus 0.05. For other controls it is the
			// bottom of GetBounds. A CrossSectionControl that starts here also forbids shrinking.
			float newHeight = 0;
			foreach (ARControl ctl in Controls) 
			{
				if (ctl is Line)
				{
					Line line = (Line) ctl;
					float lineBottom = Math.Max(line.Y1, line.Y2);
					if (lineBottom > newHeight) 
					{
						newHeight = lineBottom + line.LineWeight / 72 / 2;
					}
				}
				else if (ctl is PageBreak)
				{
					PageBreak pb = (PageBreak)ctl;
					PointF loc = pb.Location;
					if (loc.Y > newHeight)
					{
						loc = pb.Location;
						newHeight = loc.Y + 0.05f;
					}
				}
				else if (ctl is CrossSectionControl)
				{
					bAllowShrink = false;
					CrossSectionControl csc = (CrossSectionControl)ctl;
					PointF start = csc.Start;
					if (start.Y > newHeight) 
					{
						start = csc.Start;
						newHeight = start.Y + csc.LineWeight / 144 / 2;
					}
				}
				else 
				{
					RectangleF bounds = ctl.GetBounds();
					if (bounds.Bottom > newHeight) 
					{
						newHeight = bounds.Bottom;
					}
				}
			}

			// i2 is the index mirrored from the end of the section list: with five sections, index
			// 1 maps to index 3. The end points of cross-section controls in that mirrored section
			// also count toward this section's height.
			int i = _report.Sections.IndexOf(this);
			int i2 = _report.Sections.Count - i - 1;
			foreach (ARControl ctl in _report.Sections[i2].Controls)
			{
				if (ctl is CrossSectionControl)
				{
					CrossSectionControl csc = (CrossSectionControl)ctl;
					PointF end = csc.End;
					if (end.Y > newHeight) 
					{
						end = csc.End;
						newHeight = end.Y + csc.LineWeight / 144 / 2;
					}
				}
			}
			// An empty section may still not shrink when a cross-section control lives in any
			// section before the smaller of its own index and the mirrored index. The scan stops
			// at the first such control or as soon as shrinking is already disallowed.
			if (Controls.Count == 0)
			{
				i = Math.Min(i, i2);
				for (int j = 0; j < i; j++)
				{
					if (!bAllowShrink) break;
					foreach (ARControl ctl in _report.Sections[j].Controls)
					{
						if (ctl is CrossSectionControl)
						{
							bAllowShrink = false;
							break;
						}
					}
				}
			}

			// The height changes only when shrinking is allowed or the content needs more room.
			// When sited, the change goes through the Height PropertyDescriptor so the component
			// model sees it, and only if the value differs. Unsited, the Height setter is used
			// directly and can throw outside the design range.
			if (bAllowShrink || newHeight > this.Height) 
			{
				if (this._site != null)
				{
					PropertyDescriptor desc = 
						System.ComponentModel.TypeDescriptor.GetProperties(typeof(Section))["Height"];
					if (desc != null && (newHeight != m_height)) 
						desc.SetValue(this, (float) newHeight);
				} else
					Height = newHeight;
			}
		}

		/// <summary>
		/// Prepare a sorted list of PageBreak controls which is needed
		/// for dynamic cutoff evaluation.
		/// The method is called when the layout is created or When a forced fixup occurs,
		/// which can happen when CanGrow is set to false in the control and the section is
		/// larger than the allowable height.
		/// </summary>
		internal void PrepareBreakList()
		{
			// A section with no controls returns before touching m_breakList, so a list built
			// earlier is left as it was.
			if (m_controls.Count == 0) return;
			if (m_breakList != null)
				m_breakList.Clear();
			else
				m_breakList = new List<float>();
			foreach (ARControl control in m_controls)
			{
				PageBreak pageBreak = control as PageBreak;
				if (pageBreak != null && pageBreak.Enabled)
				{
					m_breakList.Add(pageBreak.Location.Y);
				}
			}
			// Ascending order matters: CalcSplitPoint scans from the top and returns the first
			// break that falls inside the available space.
			m_breakList.Sort();
		}
		/// <summary>
		/// Get the complete bounds of a control (control bounds + border)
		/// </summary>
		/// <param name="control">Control to process</param>
		/// <returns>RectangleF of the border bounds</returns>
		static RectangleF GetBorderBounds(ARControl control)
		{
			// Each side grows by half the thickness of its border style, divided by 72. A style
			// with thickness 2 adds 2/2/72 ≈ 0.0139 on that side, so the span reaches the outer
			// edge of the drawn border.
			var bounds = control.GetBounds();
			Converter<BorderLineStyle, float> getthickness = style => Border.GetBorderThickness(style) / 2f / 72f;
			float left = getthickness(control.Border.LeftStyle);
			float right = getthickness(control.Border.RightStyle);
			float top = getthickness(control.Border.TopStyle);
			float bottom = getthickness(control.Border.BottomStyle);
			bounds.Offset(-left, -top);
			bounds.Width += left + right;
			bounds.Height += top + bottom;
			return bounds;
		}
		/// <summary>
		/// Prepare a sorted list of Span objects for this section needed for determining
		/// the snapping point.
		/// This method will always be called when this section is fully visible
		/// with the height of the section not changed.
		/// </summary>
		private void PrepareSpanList()
		{

			// create from a sorted list of ARControls
			{
				// Spans are vertical bands of overlapping visible controls; a cut inside a band
				// would cut through a control. SubReports are left out, and each control's
				// SpanRect is refreshed to its border bounds before sorting.
				List<ARControl> ctrllist = new List<ARControl>(m_controls.Count);

				if (m_spanList != null)
					m_spanList.Clear();
				else
					m_spanList = new ArrayList();

				foreach (ARControl control in m_controls)
				{
					if (control.Visible && !(control is SubReport))
					{
						// Spanning for border widths
						var bounds = GetBorderBounds(control);
						control.SpanRect = bounds;
						ctrllist.Add(control);
					}
				}

				ctrllist.Sort(GrapeCity.QuaveRen.Layout.ProcessReport.ControlTopComparer);

				// The walk goes backwards from the last sorted control. It widens the band upward
				// while earlier controls overlap it and emits the band once a control ends at or
				// above its top. If the comparer sorts by ascending top, A[0,1], B[0.5,1.5],
				// C[2,3] produce the spans (2,3) and then (0,1.5), so the list holds spans in the
				// reverse of the sorted order.
				float start = 0;
				int i = ctrllist.Count - 1;
				float bottom = 0;
				while (i >= 0)
				{
					ARControl ctl = ctrllist[i];
					start = ctl.SpanRect.Top;
					bottom = ctl.SpanRect.Bottom;
					for (int j = i; j >= 0; j--)
					{
						ARControl ctl2 = ctrllist[j];
						if (bottom < ctl2.SpanRect.Bottom)
						{
							bottom = ctl2.SpanRect.Bottom;
						}
						if (ctl2.SpanRect.Bottom <= start)
						{
							Span s = new Span(start, bottom);
							if (s.Top != s.Bottom)
							{
								m_spanList.Add(s);
							}
							// A zero-height control that closed the band is stepped over, so it
							// cannot restart the walk as a band of zero height.
							if (ctl2.SpanRect.Bottom <= ctl2.SpanRect.Top)   // prevent controls with zero height
							{
								i = j - 1;
							} 
							else 
							{
								i = j;
							}
							goto next_i;
						}
						else if (ctl2.SpanRect.Top < start)
						{
							start = ctl2.SpanRect.Top;
							i = j - 1;
						}
					}
					break;
					next_i: ; // next outer loop iteration
				}

				// The band still open when the walk ends is appended after the loop, whenever
				// there was at least one control.
				if (ctrllist.Count != 0)
				{
					Span s = new Span(start, bottom);
					m_spanList.Add(s);
				}
			}

			SpanListDirty = false;
		}

		#region Spanning methods

		class Span
		{
			public readonly float Top;
			public readonly float Bottom;

			internal Span(float top, float bottom)
			{
				Top = top;
				Bottom = bottom;
			}
		}

		#endregion

		/// <summary>
		/// Find the split position given the start and length of available space.
		///	Returns a value not greater than the end (start + availSpace).
		/// </summary>
		/// <param name="start">start</param>
		/// <param name="availSpace">availSpace</param>
		/// <returns>Never greater than start + availSpace</returns>
		internal float CalcSplitPoint(float start, float availSpace, ref bool bPageBreak)
		{
			// The span list is rebuilt lazily here. SR_QueryLayout also rebuilds it after resizing
			// controls, so cut positions follow the moved layout.
			if (SpanListDirty)
			{
				PrepareSpanList();
			}

			bPageBreak = false;

			float end = start + availSpace;
			float range = m_height;
			// Page headers and footers, and group headers whose repeat style is neither None nor
			// OnColumn, ignore page break controls. Every other section first tries the earliest
			// enabled break after start (or at 0 when start is 0) that lies within start +
			// availSpace and not below the section height. That break is returned with bPageBreak
			// set to true.
			if (m_type != Document.Section.SectionType.PageHeader
				&& m_type != Document.Section.SectionType.PageFooter
				&& !(m_type == Document.Section.SectionType.GroupHeader && m_repeatStyle!= RepeatStyle.None 
				&& m_repeatStyle!=RepeatStyle.OnColumn)
				)
			{
				int brcount = m_breakList == null ? 0 : m_breakList.Count;
				for (int i = 0; i < brcount; i++)
				{
					float breakpos = m_breakList[i];
					if (breakpos > start || (start == 0 && breakpos == 0))
					{
						if (breakpos <= start + availSpace)
						{
							if (breakpos > range)
								break;
							bPageBreak = true;
							return breakpos;
						}
					}
				}
			}

			// Spans reaching below the section height or below end are skipped, and their top is
			// kept in lastTop. With spans (2,3) and (0,1.5), height 3, start 0 and availSpace 2.5,
			// end is 2.5: (2,3) is skipped with lastTop 2, then (0,1.5) fits and 2 < 2.5, so the
			// cut is 2, between the two bands.
			int sz = m_spanList.Count;
			float lastTop = 0;

			for (int i = 0; i < sz; i++)
			{
				Span span = (Span)m_spanList[i];

				float bottom = span.Bottom;
				if (bottom > range || bottom > end)
				{
					lastTop = span.Top;
					continue;
				}
				// -2 comes back when the first fitting span ends at or above start, and also when
				// every span was skipped. A section with no spans returns end.
				if (start >= bottom)
					return -2;

				if (i == 0)
					return end;

				if (lastTop < end)
					return lastTop;
				if (bottom < lastTop)
					return end;

				return bottom;
			}

			if (sz == 0) 
				return end;

			return -2;
		}

		/// <summary>
		/// Try to fit the controls in this section using continuous combination
		/// </summary>
		/// <param name="cutpos">The current cutoff position</param>
		/// <returns>The cutoff position to use</returns>
		internal float SmartCut(float cutpos)
		{
			// Only visible, flexibly sized controls placed directly in the section whose border
			// bounds contain cutpos, edges included, take part. With none of them the result is
			// -1.
			ArrayList selectedChildren = new ArrayList();
			foreach (ARControl child in m_controls)
			{
				if (child.SupportsFlexSize() && child.Visible)
				{
					if (child.Parent is Section || child.Parent == null)
					{
						RectangleF bounds = GetBorderBounds(child);
						if (cutpos >= bounds.Top && cutpos <= bounds.Bottom)
						{
							selectedChildren.Add(child);
						}
					}
				}
			}
			int size = selectedChildren.Count;
			if (size == 0) return -1;

			// The first control may move the cut through CalcCut: with its top at 1.5 and cutpos 2
			// the reduction is 0.5, and if CalcCut lowers it to 0.4 the method returns 1.9. The
			// remaining controls are asked through CanCut about the original cutpos, and any
			// refusal returns -1.
			ARControl ctl = (ARControl)selectedChildren[0];
			float pos = ctl.GetBounds().Top;
			float reduction = cutpos - pos;
			if (!ctl.CalcCut(ref reduction))
				return -1;
			reduction += pos;

			for (int i = 1; i < size; i++)
			{
				ARControl ctl2 = (ARControl)selectedChildren[i];
				pos = ctl2.GetBounds().Top;
				float reduction2 = cutpos - pos;
				if (!ctl2.CanCut(reduction2))
					return -1;
			}
			return reduction;
		}

		private const float EPSILON = 0.000001F;

		#region Backup restore
		#region Backup
		internal GrapeCity.QuaveRen.Layout.PageLayout.CSectionData BackupData()
		{
			// The snapshot holds the per-run fields plus a fresh MemoryStream of control data,
			// pending bookmarks and subreport proxies written by SaveControlData. RestoreData puts
			// them back and ResaveData refreshes them in place.
			GrapeCity.QuaveRen.Layout.PageLayout.CSectionData info = new GrapeCity.QuaveRen.Layout.PageLayout.CSectionData();
			info.bFormatCompleted = this._bFormatCompleted;
			info.m_backColor = m_backColor;
			info.m_bIsRepeating = m_bIsRepeating;
			info.m_bNeedsFixUp = m_bNeedsFixUp;
			info.m_bPrintAtBottom = m_bPrintAtBottom;
			info.m_bVisible = m_bVisible;
            info.m_Height = m_height;
			info.m_layoutAction = m_layoutAction;
			info.m_savedGroupValue = m_savedGroupValue;
			info.m_newPage = m_newPage;
			info.m_stream = new System.IO.MemoryStream();

			SaveControlData(info.m_stream);
			return info;
		}
		#endregion
		#region Restore
		internal void RestoreData(GrapeCity.QuaveRen.Layout.PageLayout.CSectionData data)
		{
			this._bFormatCompleted = data.bFormatCompleted;
			m_backColor = data.m_backColor;
			m_bIsRepeating = data.m_bIsRepeating;
			m_bNeedsFixUp = data.m_bNeedsFixUp;
			m_bPrintAtBottom = data.m_bPrintAtBottom;
			m_bVisible = data.m_bVisible;
			m_height = data.m_Height;
			m_layoutAction = data.m_layoutAction;
			m_savedGroupValue = data.m_savedGroupValue;
			m_newPage = data.m_newPage;

			// SaveControlData leaves the stream positioned at its end, so it has to be rewound
			// before LoadControlData reads it.
			data.m_stream.Seek(0, System.IO.SeekOrigin.Begin);
			LoadControlData(data.m_stream);
		}
		#endregion
		#region Resave

		internal GrapeCity.QuaveRen.Layout.PageLayout.CSectionData ResaveData(GrapeCity.QuaveRen.Layout.PageLayout.CSectionData data)
		{
			// The existing CSectionData and its stream are reused. The stream is rewound and
			// overwritten from the start, so an earlier, longer write could leave trailing bytes
			// that LoadControlData never reaches.
			data.bFormatCompleted = this._bFormatCompleted;
			data.m_backColor = m_backColor;
			data.m_bIsRepeating = m_bIsRepeating;
			data.m_bNeedsFixUp = m_bNeedsFixUp;
			data.m_bPrintAtBottom = m_bPrintAtBottom;
			data.m_bVisible = m_bVisible;
			data.m_Height = m_height;
			data.m_layoutAction = m_layoutAction;
			data.m_savedGroupValue = m_savedGroupValue;

			// save control data
			data.m_stream.Seek(0, System.IO.SeekOrigin.Begin);
			SaveControlData(data.m_stream);
			return data;
		}
		#endregion
		#endregion

		#region Quick save and restore
		internal void SaveControlData(System.IO.Stream stream)
		{
			// Stream layout: the control count, each EngineControls entry's QuickSave in index
			// order, then pending bookmarks, then subreport proxies. LoadControlData reads the
			// same sequence. The writer is never disposed, so the underlying stream stays open for
			// later seeks.
			System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
			int numControls = EngineControls.Count;
			binWriter.Write(numControls);
			for (int i = 0; i < numControls; i++)
			{
				((IControlInternal)EngineControls[i]).QuickSave(binWriter);
			}
			SavePendingBookmarks(binWriter);
			SaveSubReportProxies(binWriter);
		}

		internal void LoadControlData(System.IO.Stream stream)
		{
			System.IO.BinaryReader binReader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);

			// The recorded count drives the loop, so EngineControls must hold at least that many
			// entries in the same order as when the data was saved.
			int numControls = binReader.ReadInt32();
			for (int i = 0; i < numControls; i++)
			{
				((IControlInternal)EngineControls[i]).QuickLoad(binReader);
			}
			LoadPendingBookmarks(binReader);
			LoadSubReportProxies(binReader);
		}
		#endregion

		#region ID_Processing

		internal void NewIdentity()
		{
			// Each control gets dataSetCookie 0, except in a GroupFooter: from the first
			// RichTextBox on, the cookie stays -1 for that control and for every one after it. A
			// footer holding TextBox, RichTextBox, TextBox passes 0, -1, -1.
			int count = EngineControls.Count;
			if (count == 0) return;

			bool bGroupFooter = this is GroupFooter;
			int dataSetCookie = 0;

			for (int i = 0; i < count; i++)
			{
				ARControl ctl = EngineControls[i];
				if (ctl is RichTextBox & bGroupFooter)
				{
					dataSetCookie = -1;
				}
				((IControlInternal)ctl).NewIdentity(dataSetCookie);
			}
		}

		#endregion

		#region SubReport Processing

		internal bool HasSubReports()
		{
			return m_subReports != null && m_subReports.Count > 0;
		}

		internal void PrepareSubReportProxies()
		{
			// Proxies are rebuilt from scratch, one for each SubReport in EngineControls that has
			// a Report. If none qualifies, m_subReports stays null.
			CleanupSubReportProxies();
			foreach (var e in System.Linq.Enumerable.Where(System.Linq.Enumerable.OfType<SubReport>(EngineControls), c => { return c.Report != null; }))
			{
				CSubProxy sub;
				// Ids come from a static counter incremented under a lock on the proxy type, so
				// proxies from every section draw from one sequence of increasing numbers.
				lock (typeof(CSubProxy))
				{
					m_proxyInstanceCounter++;
					sub = new CSubProxy(m_proxyInstanceCounter);
				}
				sub.SetExecReport(e.Report);
				sub.Control = e;
				if (m_subReports == null)
					m_subReports = new ArrayList();
				m_subReports.Add(sub);
			}
			// Sorting by control top makes SR_QueryLayout visit subreports from top to bottom,
			// which its previous-proxy checks rely on.
			if (m_subReports != null)
				m_subReports.Sort(new SortSubReportProxiesByTopComparer());
		}

		/// <summary>
		/// This function is called at layout() time, it removes all temporary proxies
		/// and needs to be called from ResetRenderInfo, since the proxies are recreated at layout time.
		/// </summary>
		private void CleanupSubReportProxies()
		{
			if (m_subReports != null)
			{
				m_subReports.Clear();
			}
			m_subReports = null;
		}

		internal bool HasActivePageBreak()
		{
			bool result = false;
			foreach (ARControl control in m_controls)
			{
				PageBreak pageBreak = control as PageBreak;
				result = pageBreak != null ? pageBreak.Enabled : result;
			}
			return result;
		}

		private void SaveSubReportProxies(System.IO.BinaryWriter binWriter)
		{
			int i;
			// Each proxy writes its id, status, grow and shrink flags, progress flags, execPos,
			// m_totalRendered, and its pieces as pairs of id and length. LoadSubReportProxies
			// reads the fields back in this exact order and with the same types.
			int count = m_subReports == null ? 0 : m_subReports.Count;
			binWriter.Write(count);
			for (i = 0; i < count; i++)
			{
				CSubProxy temp = (CSubProxy)m_subReports[i];
				binWriter.Write(temp.m_id);
				binWriter.Write(temp.status);
				binWriter.Write(temp.bCanGrow);
				binWriter.Write(temp.bCanShrink);
				binWriter.Write(temp.bFinished);
				binWriter.Write(temp.bStarted);
				binWriter.Write(temp.bBindingComplete);
				binWriter.Write(temp.execPos);
				binWriter.Write(temp.m_totalRendered);
				int pieceCnt = temp.GetPieceCount();
				binWriter.Write(pieceCnt);
				for (int j = 0; j < pieceCnt; j++)
				{
					CSubProxy.ProxyPiece piece = temp.GetProxyPiece(j);
					binWriter.Write(piece.m_execID2);
					binWriter.Write(piece.m_QLlength);
				}
				// The report goes into m_proxyHash under the proxy id, taken from the control or,
				// when that is null, from the ProcessReport behind the exec report. The control
				// goes into m_proxyHash2. Entries are overwritten by id and never removed here.
				m_proxyHash[temp.m_id] = temp.Control.Report;
				if (m_proxyHash[temp.m_id] == null)
				{
					GrapeCity.QuaveRen.Layout.ProcessReport pr = temp.GetReport() as GrapeCity.QuaveRen.Layout.ProcessReport;
					if (pr != null)
					{
						m_proxyHash[temp.m_id] =
							pr.m_report;
					}
				}
				m_proxyHash2[temp.m_id] = temp.Control;
			}
		}

		private void LoadSubReportProxies(System.IO.BinaryReader binReader)
		{
			// A count of 0 leaves m_subReports null, which the SR_ methods treat as having no
			// subreports.
			int count = binReader.ReadInt32();
			if (count != 0)
			{
				m_subReports = new ArrayList();
			}
			else m_subReports = null;

			for (int i = 0; i < count; i++)
			{
				int id = binReader.ReadInt32();		// id
				CSubProxy sub = new CSubProxy(id);

				// The report and control come back from the hashtables filled at save time. The
				// control's Report is set to the stored report, or to null when none was stored.
				// An id missing from m_proxyHash2 leaves Control null.
				object obj = m_proxyHash[id];
				sub.SetExecReport(obj);
				sub.Control = (SubReport)m_proxyHash2[id];
				if (obj != null)
					sub.Control.Report = (SectionReport)obj;
				else if (sub.Control != null)
					sub.Control.Report = null;

				sub.status = binReader.ReadUInt32();		// status
				sub.bCanGrow = binReader.ReadBoolean();	// bCanGrow
				sub.bCanShrink = binReader.ReadBoolean();	// bCanShrink
				sub.bFinished = binReader.ReadBoolean();	// bFinished
				sub.bStarted = binReader.ReadBoolean();	// bStarted
				sub.bBindingComplete = binReader.ReadBoolean();	// bBindingComplete
				sub.execPos = binReader.ReadSingle();	// execPos
				sub.m_totalRendered = binReader.ReadSingle(); // m_totalRendered
				int pieceCount = binReader.ReadInt32();
				for (int j = 0; j < pieceCount; j++)
				{
					uint pieceId = binReader.ReadUInt32();
					float pieceLen = binReader.ReadSingle();
					sub.AddPiece(pieceId, pieceLen);
				}
				m_subReports.Add(sub);
			}
		}

		internal void RestartSubReports(SectionReport report)
		{
			// Proxies are created on demand when none exist. When the section still has none
			// afterwards, there is nothing to restart.
			if (m_subReports == null)
			{
				PrepareSubReportProxies();
				if (m_subReports == null) return;
			}
			int count = m_subReports.Count;
			for (int i = 0; i < count; i++)
			{
				// Each proxy is replaced by a fresh one with a new id. The fresh proxy keeps the
				// same control and a new exec report, and starts with no pieces and zero progress,
				// so the subreport lays out again from its beginning. The child report takes its
				// RunDateTime from the parent report.
				CSubProxy oldsub = (CSubProxy)m_subReports[i];
				SubReport sc = oldsub.Control;

				CSubProxy sub;
				lock (typeof(CSubProxy))
				{
					m_proxyInstanceCounter++;
					sub = new CSubProxy(m_proxyInstanceCounter);
				}
				if (sc != null)
				{
					if (report != null && sc.Report != null)
					{
						sc.Report.RunDateTime = report.RunDateTime;
					}
					sub.SetExecReport(sc.Report);
				}
				sub.Control = sc;
				m_subReports[i] = sub;
				sub.status = 0;
				sub.bStarted = false;
				sub.bBindingComplete = false;
				sub.m_totalRendered = 0;
			}
		}
		/// <summary>
		/// Shared by all sections and guarded by the lock on the proxy type in
		/// PrepareSubReportProxies and RestartSubReports.
		/// </summary>
		private static int m_proxyInstanceCounter;




		internal bool SubReportsNeedLayout()
		{
			// True when any proxy with a visible control is unfinished and has a status other than
			// 3.
			if (m_subReports == null)
				return false;
			int count = m_subReports.Count;
			for (int i = 0; i < count; i++)
			{
				CSubProxy sub = (CSubProxy)m_subReports[i];
				if (!sub.bFinished && sub.status != 3 && sub.Control != null && sub.Control.Visible) return true;
			}
			return false;
		}

		internal void SR_EnsureExecEnvironmentSave()
		{
			if (m_subReports == null)
				return;
			int count = m_subReports.Count;
			if (count == 0)
				return;
			for (int i = 0; i < count; i++)
			{
				GrapeCity.QuaveRen.Layout.IExecReport exe = ((CSubProxy)m_subReports[i]).GetReport();
				if (exe != null)
				{
					// Every exec report receives the fixed exec id pair 0xffffff and 0 before
					// scripts and the Format event run in FireFormat.
					exe.SE_SetExecID(0xffffff, 0);
				}
			}
		}

		internal void SR_Commit(uint execID, uint execID2, float cmTop, float cmBottom, GrapeCity.QuaveRen.Document.Section.Page page)
		{
			if (m_subReports == null)
				return;
			int count = m_subReports.Count;
			if (count == 0)
				return;
			// A subreport whose control starts above cmBottom commits its pieces for this slice
			// into m_totalRendered, after a render call with flag 32 if it is started and
			// unfinished. A subreport at or below cmBottom, or one without a control, gets its
			// piece for execID2 set to length 0, so that slice adds nothing.
			for (int i = 0; i < count; i++)
			{
				CSubProxy sub = (CSubProxy)m_subReports[i];
				GrapeCity.QuaveRen.Layout.IExecReport exe = sub.GetReport();
				if (exe != null)
				{
					exe.SE_SetExecID(execID, execID2);
				}
				if (sub.Control != null)
				{
					if (!(sub.Control.GetBounds().Top >= cmBottom))
					{
						if (exe != null)
						{
							if (sub.bStarted && !sub.bFinished)
							{
								uint ss = 0;
								exe.RenderPage(page, 0, 0, 0, 0, 32, ref ss);
							}
						}
						sub.CommitPieces();
					}
					else
					{
						sub.SetPieceQLLength(execID2, 0);
					}
				}
				else
				{
					sub.SetPieceQLLength(execID2, 0);
				}
			}
		}

		internal void SR_Render(GrapeCity.QuaveRen.Layout.PageLayout.SubRepRenderRec rData)
		{
			if (m_subReports == null)
				return;
			int count = m_subReports.Count;
			for (int i = 0; i < count; i++)
			{
				CSubProxy sub = (CSubProxy)m_subReports[i];
				// Only started subreports render, unless the call comes from a fix-up. Each exec
				// report receives this slice's exec ids first.
				if (sub.bStarted || rData.m_fromFixUp)
				{
					GrapeCity.QuaveRen.Layout.IExecReport exe = sub.GetReport();
					if (exe != null)
					{
						exe.SE_SetExecID(rData.m_execID, rData.m_execID2);

						RectangleF rcControl = sub.Control.GetBounds();
						// When the control begins beyond the height of the target rectangle,
						// measured from the split position, it does not reach this slice. It is
						// rendered with flag 16 and skipped, unless its status is 2 and it cannot
						// grow, in which case it falls through to normal rendering.
						if ((rcControl.Top - rData.m_splitPos) >= rData.m_targetRect.Bottom - rData.m_targetRect.Top)
						{
							if (sub.status != 2 || sub.bCanGrow)
							{
								uint ss = 0;
								exe.RenderPage(rData.m_page, 0, 0, 0, 0, 16, ref ss);
								continue;
							}
						}
						float x = rcControl.X;
						float yo = rcControl.Y;

						// The target rectangle is narrowed to the control's column and pushed down
						// when the control starts below the split. With split 1 and control top 3,
						// the target moves down 2 and loses 2 of height.
						RectangleF rcTarget = rData.m_targetRect;
						rcTarget.X += x;
						rcTarget.Width = rcControl.Width;
						if (rData.m_splitPos < yo)
						{
							float offset = yo - rData.m_splitPos;
							rcTarget.Y += offset;
							rcTarget.Height -= offset;
						}
						Document.Section.Page page = rData.m_page;
						page.SaveClip();
						// A subreport that cannot grow is clipped to its own height, while a
						// growing one may draw down through the target area.
						if (!sub.bCanGrow)
						{
							page.IntersectClip(rcTarget.X, rcTarget
								.Y, rcTarget.Width, rcControl.Height);
						}
						else
						{
							page.IntersectClip(rcTarget.X, rcTarget.Y, rcTarget.Width, rcTarget.Bottom);
						}
						uint oldStatus = sub.status;
						uint actionFlags = 64;

						if (m_type == Document.Section.SectionType.PageFooter)
							actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_IS_PAGEFOOTER;
						if (rData.m_bParentAtStartOfPage)
							actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_PARENT_AT_START;

						// Rendering happens only when the exec report has a nonzero position.
						// Status comes back through the ref argument and drives the finished flag
						// below.
						float subRenderPos = exe.SE_QueryPos();
						if (subRenderPos != 0.0f)
						{
							exe.RenderPage(rData.m_page, rcTarget.X, rcTarget.Y, rcTarget.Right, rcTarget.Top + subRenderPos, actionFlags, ref sub.status);

							// Render CrossSectionControls located in Process Report subreports
							SR_RenderCrossSectionControls(exe, rData.m_page);

						}

						// A subreport that was already complete before this call and cannot grow
						// keeps the complete status whatever the render reported.
						if (oldStatus == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE && !sub.bCanGrow)
						{
							sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE;
						}
						if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE || sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY)
						{
							sub.bFinished = true;
						}
						page.RestoreClip();
						if (subRenderPos != 0.0f)
						{
							// The frame height for the border is clamped to the control's original
							// height when it cannot grow, and raised to it when it cannot shrink.
							RectangleF frame = rcTarget;
							if (!sub.bCanGrow && subRenderPos > sub.Control.GetOrigHeight())
							{
								subRenderPos = sub.Control.GetOrigHeight();
								frame.Height = sub.Control.GetOrigHeight();
							}
							if (!sub.bCanShrink && subRenderPos < sub.Control.GetOrigHeight())
							{
								subRenderPos = sub.Control.GetOrigHeight();
							}
							frame.Height = subRenderPos;


							// The border is drawn only when this slice overlaps the rendered part
							// of the subreport. Without CloseBorder, the top edge appears only on
							// the first piece (split at or above the control top) and the bottom
							// edge only once the subreport has finished, so a subreport spread
							// over three pages shows no horizontal edges on the middle one.
							if (rData.m_splitPos <= (yo + sub.m_totalRendered + subRenderPos)
								&& rcControl.Bottom >= rData.m_splitPos)
							{
								ARControl ctl = sub.Control;
								var subReport = sub.Control;
								// Build the border...
								bool IsFirstPage = rData.m_splitPos <= yo;
								bool IsLastPage = sub.bFinished;

								var border = ctl.Border.Clone();
								if (subReport.CloseBorder == false)
								{
									border.BottomStyle = BorderLineStyle.None;
									border.TopStyle = BorderLineStyle.None;

									if (IsFirstPage)
										border.TopStyle = ctl.Border.TopStyle;
									if (IsLastPage)
										border.BottomStyle = ctl.Border.BottomStyle;
								}
								page.DrawBorder(border, (float)frame.Left, (float)frame.Top, (float)frame.Width, (float)frame.Height);
							}
						}
						// A position that drops from nonzero to zero marks the end of the
						// subreport: it becomes finished, and an incomplete or zero status is
						// promoted to complete.
						float tempPos = sub.execPos;
						sub.execPos = exe.SE_QueryPos();
						if (tempPos != 0.0f && sub.execPos == 0.0f)
						{
							sub.bFinished = true;
							if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE || sub.status == 0)
								sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE;
						}
					}
				}
			}
		}

		internal void SR_ResetCommit(uint execID, uint execID2, GrapeCity.QuaveRen.Document.Section.Page page)
		{
			if (m_subReports == null)
				return;
			int count = m_subReports.Count;
			if (count == 0)
				return;
			for (int i = 0; i < count; i++)
			{
				CSubProxy sub = (CSubProxy)m_subReports[i];
				GrapeCity.QuaveRen.Layout.IExecReport exe = sub.GetReport();
				// Only started, unfinished subreports receive the new exec ids and a render with
				// RENDER_USE_FLOWTABLE.
				if (exe != null)
				{
					if (sub.bStarted && !sub.bFinished)
					{
						exe.SE_SetExecID(execID, execID2);
						uint ss = 0;
						exe.RenderPage(page, 0, 0, 0, 0, GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_USE_FLOWTABLE, ref ss);
					}
				}
			}
		}

		static private void SR_RenderCrossSectionControls(GrapeCity.QuaveRen.Layout.IExecReport execReport, GrapeCity.QuaveRen.Document.Section.Page page)
		{
			// Only ProcessReport exec reports have a page layout with a drawing log, and
			// cross-section controls are rendered only when that log has draw contexts for this
			// page.
			if (execReport is GrapeCity.QuaveRen.Layout.ProcessReport)
			{
				GrapeCity.QuaveRen.Layout.ProcessReport exe = (GrapeCity.QuaveRen.Layout.ProcessReport)execReport;

				if (exe.m_pageLayout.DrawingLog.GetDrawContexts(page).Count != 0)
				{
					// RenderCrossSectionControls() modifies the DrawingLog
					exe.m_pageLayout.RenderCrossSectionControls(page);
				}
			}
		}

		internal void SR_Cleanup(uint instanceID)
		{
			if (m_subReports == null)
				return;
			int count = m_subReports.Count;
			if (count == 0)
				return;
			for (int i = 0; i < count; i++)
			{
				CSubProxy sub = (CSubProxy)m_subReports[i];
				GrapeCity.QuaveRen.Layout.IExecReport exe = sub.GetReport();
				// Finished or never-started subreports are skipped, so SE_Cleanup runs only for
				// those still running.
				if (exe != null)
				{
					// cleanup only the unfinished subreports
					if (sub.bStarted && !sub.bFinished)
					{
						exe.SE_Cleanup(instanceID);
					}
				}
			}
		}

		internal void SR_QueryLayout(SectionReport parentReport, GrapeCity.QuaveRen.Layout.PageLayout.SubRepQueryRec rData)
		{
			int count;
			CSubProxy prevSub;
			RectangleF prevSubRect = new RectangleF(0, 0, 0, 0);
			float lastSectionOffset;
			float height = 0;
			bool bCLSNeedFixup = false;

			// Set to true on entry and back to false when a subreport is skipped for lying beyond
			// the slice. SubReportReadyExecuted exposes the result.
			_subReportReadyExecuted = true;

			if (m_subReports == null)
				return;
			count = m_subReports.Count;
			if (count == 0)
				return;
			bool bResize = false;
			lastSectionOffset = 0;
			// The split position and its top-of-report flag are recomputed on every call from the
			// subreports processed in this call.
			m_subReportSplitPos = -1;
			m_subReportSplitTopOfReport = true;
			for (int i = 0; i < count; i++)
			{
				// prevSub is the previous proxy in top order. prevSubRect keeps its last known
				// bounds and is used to hold back a subreport that starts below an incomplete one.
				prevSub = (CSubProxy)m_subReports[i];
				if (i != 0)
				{
					prevSub = (CSubProxy)m_subReports[i - 1];
					if (prevSub != null && prevSub.Control != null)
						prevSubRect = prevSub.Control.GetBounds();
				}
				else
					prevSub = null;
					
				CSubProxy sub = (CSubProxy)m_subReports[i];
				GrapeCity.QuaveRen.Layout.IExecReport exe = sub.GetReport();
				if (exe == null)
				{
					// A proxy without an exec report counts as finished and is never revisited.
					sub.bFinished = true;
					continue;
				}
				exe.SE_SetExecID(rData.m_execID, rData.m_execID2);
				RectangleF rc = sub.Control.GetBounds();

				// pass the parent's field values to the matching subreport parameters
				if (!sub.bBindingComplete)
				{
					// Binding happens once per proxy. Each subreport parameter whose Key matches a
					// parent field name receives that field's value as text, so a field value of
					// 42 becomes "42", and a null value becomes an empty string.
					sub.bBindingComplete = true;
					ParameterCollection subParams = exe.SE_GetParams() as ParameterCollection;
					if (subParams != null && subParams.Count != 0)
					{
						GrapeCity.QuaveRen.Data.FieldCollection parentFields = parentReport.m_dataLayer.GetFields(null, null);
						int paramCount = subParams.Count;
						for (int j = 0; j < paramCount; j++)
						{
							Parameter param = subParams[j];
							int fieldIndex = parentFields.IndexOf(param.Key);
							if (fieldIndex != -1)
							{
								if (parentFields[fieldIndex].Value != null)
									param.Value = parentFields[fieldIndex].Value.ToString();
								else
									param.Value = "";
							}
						}
					}
				}

				// A subreport is postponed when it starts below the slice, or when the previous
				// subreport is still incomplete and this one starts below it. In both cases it
				// gets a render call with flag 16 and keeps its state for a later slice.
				if ((rc.Top - rData.m_splitPos) >= rData.m_targetRect.Height
					|| (prevSub != null && prevSub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE && rc.Top > prevSubRect.Bottom))
				{
					uint ss = 0;
					exe.RenderPage(rData.m_page, (float)0, (float)0, 0, 0,
						16, ref ss);
					_subReportReadyExecuted = false;
					continue;
				}
				if (sub.Control.Visible && rc.Top >= m_subReportSplitPos && sub.bStarted)
				{
					m_subReportSplitPos = rc.Top;
					m_subReportSplitTopOfReport = true;
				}
				float p = 0;
				// First visit: the control's grow and shrink settings are copied into the proxy
				// and forced off in page headers and footers. An invisible control is marked
				// finished and, if it may shrink, jumps straight to the resize step.
				if (!sub.bStarted)
				{ // this section spans the page and has not been to the start
					sub.bStarted = true;
					sub.bFinished = false;
					sub.SetPieceQLLength(rData.m_execID2, 0);

					SubReport subcontrol = sub.Control;
					sub.bCanGrow = subcontrol.CanGrow;
					sub.bCanShrink = subcontrol.CanShrink;

					// Force CanShrink/CanGrow=false for PageHeaders & PageFooters
					if (m_type == Document.Section.SectionType.PageHeader || m_type == Document.Section.SectionType.PageFooter)
					{
						sub.bCanGrow = false;
						sub.bCanShrink = false;
					}

					if (!sub.Control.Visible)
					{
						sub.bFinished = true;
						if (sub.bCanShrink)
							goto proc_continue;
						continue;
					}
					sub.status = 0;
					sub.execPos = 0;
					RectangleF iterate_area = rData.m_targetRect;
					iterate_area.X += rc.Left;
					iterate_area.Width = rc.Width;
					// The first render uses flag value 130, plus the page-footer and
					// parent-at-start flags where they apply. The bottom of the area is extended
					// by EPSILON when passed to RenderPage.
					uint actionFlags = 130;

					if (m_type == Document.Section.SectionType.PageFooter)
						actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_IS_PAGEFOOTER;

					if (rData.m_splitPos < rc.Top)
					{ // shift the render rectangle
						float shift = rc.Top - rData.m_splitPos;
						iterate_area.Y += shift;
						iterate_area.Height -= shift;
					}

					if (rData.m_bParentAtStartOfPage)
						actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_PARENT_AT_START;


					// If initialization fails the subreport counts as finished. A shrinkable one
					// is then resized to height 0, and any other one is left as it is.
					if (!exe.SE_Initialize(parentReport, iterate_area.Left, iterate_area.Top, iterate_area.Right, iterate_area.Bottom))
					{
						sub.bFinished = true;
						if (sub.bCanShrink) 
						{	height = 0;
							goto proc_continue;
						}
						continue;
					}
					exe.RenderPage(rData.m_page, iterate_area.Left, iterate_area.Top, iterate_area.Right, iterate_area.Bottom + EPSILON, actionFlags, ref sub.status);
					sub.execPos = exe.SE_QueryPos();
					// Any positive position means content was placed, so the parent can no longer
					// be at the start of the page.
					if (sub.execPos > 0) rData.m_bParentAtStartOfPage = false; // EOS cannot be at start of page

					// No position but an unfinished status means the subreport needs the rest of
					// the slice. An incomplete subreport claims the remaining target height minus
					// its offset: target height 8, control top 3 and split 1 give shift 2 and
					// piece 6. Unless this is a Detail with KeepTogether, the loop stops, leaving
					// later subreports for the next slice.
					if (sub.execPos == 0)
					{
						// insert child (empty)
						if (sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE && sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY &&
							sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY_NEW_PAGE_BREAK)
						{
							if (rc.Top >= m_subReportSplitPos)
							{
								m_subReportSplitPos = rc.Top;
								m_subReportSplitTopOfReport = true;
								lastSectionOffset = rc.Bottom;
							}
							if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE)
							{
								float shift = 0;
								if (rData.m_splitPos < rc.Top && sub.m_totalRendered == 0)
								{
									float s = rc.Top - rData.m_splitPos;
									iterate_area.Y += s;
									iterate_area.Height -= s;
									shift = rc.Top - rData.m_splitPos;
								}
								p = rData.m_targetRect.Bottom - rData.m_targetRect.Top - shift;
								sub.SetPieceQLLength(rData.m_execID2, p);
								height = sub.m_totalRendered + p;
								SubReport ctl = sub.Control;
								RectangleF ctlRc = ctl.GetBounds();
								float grown = height - ctlRc.Height;
								if (grown > 0)
								{
									SubReportProcessCanGrow(ctl, grown, ref lastSectionOffset);
								}
							}
							if (!(this is Detail) || !((Detail)this).KeepTogether)
								break;
						}
						if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY)
						{
							height = 0;
							goto proc_continue;
						}
						else if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE || rc.Height == 0
							)
						{
							continue;
						}
						else
						{
							height = 0;
							goto proc_continue;
						}
					}
					else
					{
						// A positive position with an empty status finishes the subreport.
						// Otherwise the piece is either the remaining target height, when
						// incomplete, or the measured execPos.
						if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY)
						{
							sub.bFinished = true;
							continue;
						}
                        if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE)
						{
							float shift = 0;
							if (rData.m_splitPos < rc.Top && sub.m_totalRendered == 0)
							{
								float s = rc.Top - rData.m_splitPos;
								iterate_area.Y += s;
								iterate_area.Height -= s;
								shift = rc.Top - rData.m_splitPos;
							}
							p = (rData.m_targetRect.Bottom - rData.m_targetRect.Top - shift);
							sub.SetPieceQLLength(rData.m_execID2, p);
							height = (float)(sub.m_totalRendered + p);
						}
						else
						{
							p = sub.execPos;
							sub.SetPieceQLLength(rData.m_execID2, sub.execPos);
							height = sub.execPos;
						}
					}

				}
				else
				{
					// continue sub report
					if (sub.bFinished || sub.status == 0)
						continue;

					// Continuation: finished or unstarted proxies are skipped, and a complete,
					// non-growing subreport whose control ends above the split is marked finished
					// without rendering.
					if (rData.m_splitPos > rc.Bottom && sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE && !sub.bCanGrow)
					{
						// subreport is completed already, skip!
						sub.bFinished = true;
						continue;
					}
					// The offset applies only while nothing has been committed yet, because after
					// the first piece the subreport continues from the top of the slice.
					RectangleF iterate_area = rData.m_targetRect;
					iterate_area.X += rc.X;
					float shift = 0;
					if (rData.m_splitPos < rc.Top && sub.m_totalRendered == 0)
					{
						float s = rc.Top - rData.m_splitPos;
						iterate_area.Y += s;
						iterate_area.Height -= s;
						shift = rc.Top - rData.m_splitPos;
						rData.m_bParentAtStartOfPage = false;
					}

					// A page-break status is kept across this render call by restoring it
					// afterwards.
					bool retrigger = false;
					if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY_NEW_PAGE_BREAK)
						retrigger = true;
					uint actionFlags = 128;
					if (m_type == Document.Section.SectionType.PageFooter)
						actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_IS_PAGEFOOTER;
					if (rData.m_bParentAtStartOfPage)
						actionFlags |= GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_PARENT_AT_START;
					exe.RenderPage(rData.m_page, iterate_area.Left, iterate_area.Top, iterate_area.Right, iterate_area.Bottom, actionFlags, ref sub.status);
					sub.execPos = exe.SE_QueryPos();
					if (retrigger)
						sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY_NEW_PAGE_BREAK;

					if (sub.execPos > 0) rData.m_bParentAtStartOfPage = false; // EOS cannot be at start of page

					if (sub.execPos == 0)
					{
						// insert child (empty)
						if (sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE && sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY &&
							sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY_NEW_PAGE_BREAK)
						{
							// An unfinished continuation with no position stretches the split
							// position to the slice's split and stops the loop, as the first-visit
							// branch does.
							if (this.m_subReportSplitPos <= rData.m_splitPos)
							{
								m_subReportSplitPos = rData.m_splitPos;
								m_subReportSplitTopOfReport = true;
							}
							break;
						}
						if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY)
						{
							height = 0; // No further positioning required
							goto proc_continue;
						}

						// Only a complete subreport that has nothing committed yet falls through
						// to measuring here. Every other case waits for a later call.
						if (!sub.bStarted || sub.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE || sub.m_totalRendered != 0)
							continue;
					}

					if (sub.status == GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_INCOMPLETE)
						p = (rData.m_targetRect.Bottom - rData.m_targetRect.Top - shift);
					else
						p = sub.execPos;
					if (p < 0)
						p = 0;

					sub.SetPieceQLLength(rData.m_execID2, p);
					// Height counts both committed length and the pieces still pending on this
					// page, so a subreport that spans pages keeps growing its control.
					height = (float)(sub.m_totalRendered + sub.GetTotalPieceLengthOnPage());
					if (sub.execPos > 0) rData.m_bParentAtStartOfPage = false; // EOS cannot be at start of page
				}

				float originalHeight = sub.Control.GetOrigHeight();
				// A subreport that cannot grow is cut at its original height, shut down and marked
				// complete, even when it still had content.
				if (!sub.bCanGrow && p >= originalHeight)
				{
					// the subreport can't overflow as this section
					height = originalHeight;
					sub.SetPieceQLLength(rData.m_execID2, height);

					sub.GetReport().SE_Shutdown();
					sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE;
				}
				else if (!m_bCanGrow && (rc.Top + sub.execPos) >= m_height)
				{
					// the section can't overflow
					float newheight;

					if (sub.bCanShrink && p < originalHeight)
						newheight = p;
					else
						newheight = System.Math.Min(p, m_height);
					sub.SetPieceQLLength(rData.m_execID2, newheight);
					height = newheight;
					bCLSNeedFixup = true;

					sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE;
				}

			// Controls are resized when a shrinkable subreport came out shorter, a growable one
			// came out taller, or a fix-up is pending. Growth moves the controls below it, updates
			// lastSectionOffset and can lower the split position.
			proc_continue:
				if ((sub.bCanShrink && height < rc.Height)
					|| ((sub.bCanGrow && height > rc.Height) || bCLSNeedFixup))
				{
					/* grow or shrink our size */
					float grown = 0;
					SubReport subControl = sub.Control;
					RectangleF ctlRc = subControl.GetBounds();
					grown = height - ctlRc.Height;
					SubReportProcessCanGrow(subControl, grown, ref lastSectionOffset);
					bResize = true;

					if (sub.Control.Visible)
					{
						float pos = rc.Top + height;
						if (pos > m_subReportSplitPos)
						{
							m_subReportSplitPos = pos;
							m_subReportSplitTopOfReport = false;
						}
					}

					if (sub.Control.Border != null)
					{
						#region Support Border for SubReport Control

						// A bottom border or shadow moves the split position and lastSectionOffset
						// by -(br.Height + br.Top) / 72, plus 4/144 more for a shadow, where br
						// comes from inflating an empty rectangle by the border.
						if (sub.Control.Border.BottomStyle != BorderLineStyle.None || sub.Control.Border.Shadow)
						{
							RectangleF br = sub.Control.Border.Inflate(new Rectangle(0, 0, 0, 0));
							float shift = 0;
							shift += -(float)(br.Height + br.Top) / 72;
							if (sub.Control.Border.Shadow)
							{
								shift += 4.0f / 144;
							}
							float oldheight = this.m_subReportSplitPos;
							float newheight = oldheight + shift;
							this.m_subReportSplitPos = newheight;
							lastSectionOffset += shift;
						}
						#endregion
					}
				}
				// Any visible subreport pushes the split position down to its current bottom, so
				// the split never cuts through a subreport's bounds.
				if (sub.Control.Visible)
				{
					System.Drawing.RectangleF br = sub.Control.GetBounds();
					if (br.Bottom > this.m_subReportSplitPos)
					{
						this.m_subReportSplitPos = br.Bottom;
						m_subReportSplitTopOfReport = false;
					}
				}
				if (!sub.bCanGrow && sub.execPos >= rc.Height)
				{
					sub.status = GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE;
				}
			}
			// The span list is rebuilt because controls may have moved or changed size during the
			// loop.
			PrepareSpanList();
			if (bResize)
			{
				// The section grows only when CanGrow is set, and shrinks freely when CanShrink is
				// set. Otherwise it never goes below m_cachedHeight: with a cached height of 2 and
				// content ending at 1.5 it stays at 2.
				if (lastSectionOffset > this.m_height)
				{
					if (m_bCanGrow)
						this.Height = lastSectionOffset;
				}
				else
				{
					if (m_bCanShrink)
						this.Height = (float)lastSectionOffset;
					else
					{
						if (lastSectionOffset < m_cachedHeight)
						{
							this.Height = m_cachedHeight;
						}
						else
						{
							this.Height = lastSectionOffset;
						}
					}
				}
			}
		}


		private void SubReportProcessCanGrow(SubReport pSubReportControl, float subReportShiftAmount, ref float pLastPosOnSection)
		{
			ARControl dle = null;
			RectangleF iterate_area;
			float rcBottom = 0;
			int count = 0;
			float maxBottom = 0;
			// Starts at the current section height, which is the value the caller keeps if the
			// method exits early.
			pLastPosOnSection = m_height;


			int numControls = EngineControls.Count;
			if (numControls == 0)
				return;
			// Visible controls and enabled page breaks take part, sorted by the shared top
			// comparer. maxBottom records their lowest bottom.
			List<ARControl> m_pSortDList = new List<ARControl>(numControls);
			int i = 0;
			for (; i < numControls; i++)
			{
				dle = EngineControls[i];
				if (dle.Visible || dle is PageBreak)
				{
					// apply shift amount to the controls which are visible, or are pagebreaks which are enabled

					if (dle.Visible || (dle is SubReport) || ((dle is PageBreak) && ((PageBreak)dle).Enabled))
					{
						m_pSortDList.Add(dle);
						++count;

						iterate_area = dle.GetBounds();
						if (iterate_area.Bottom > maxBottom)
							maxBottom = iterate_area.Bottom;
					}
				}
			}
			m_pSortDList.Sort(GrapeCity.QuaveRen.Layout.ProcessReport.ControlTopComparer);
			numControls = count;

			// resLine collects the sorted index where each new row starts: a control whose top is
			// at or below the running bottom of the current row, within EPSILON. The final count
			// is appended, so consecutive entries bound each row.
			ArrayList resLine = new ArrayList();
			float currTop = -1;
			float currBottom = -1;
			for (i = 0; i < numControls; i++)
			{
				dle = m_pSortDList[i];
				iterate_area = dle.GetBounds();
				if (dle is SubReport)
				{
					if (iterate_area.Bottom < iterate_area.Top)
					{
						iterate_area.Height = 0;
					}
				}
				if (currTop == -1)
				{
					currTop = iterate_area.Top;
					currBottom = iterate_area.Bottom;
				}
				else if ((Math.Abs(iterate_area.Top - currBottom) < EPSILON)
					|| iterate_area.Top > currBottom)
				{
					resLine.Add(i);
					currTop = iterate_area.Top;
					currBottom = iterate_area.Bottom;
				}
				else if (iterate_area.Bottom > currBottom)
				{
					currBottom = iterate_area.Bottom;
				}
			}
			resLine.Add(i);

			{
				if( numControls != 0)
				{
					if( numControls > m_optSize1)
					{
						m_pSizeArray = new SizeF[numControls];
						m_bChangedArray = new bool[numControls];
						m_pShiftAmount = new float[numControls];
						if( m_pSizeArray == null || m_bChangedArray == null || m_pShiftAmount == null )
							goto sec_exit;
						m_optSize1 = numControls;
					}
				}
				else return;
			}
			// Only the resized subreport is marked as changed, with its height increased by the
			// shift amount. If it is not among the collected controls and the section can neither
			// grow nor shrink, the method exits.
			bool b_has_been_processed = false;
			for (i = 0; i < numControls; i++)
			{
				dle = m_pSortDList[i];
				m_pShiftAmount[i] = 0;
				iterate_area = dle.GetBounds();
				if (dle == pSubReportControl)
				{
					b_has_been_processed = true;
					m_bChangedArray[i] = true;
					m_pSizeArray[i].Height = iterate_area.Height + subReportShiftAmount;
					m_pSizeArray[i].Width = iterate_area.Width;
				}
				else
				{
					m_bChangedArray[i] = false;
				}

			}
			if( !b_has_been_processed && !m_bCanGrow && !m_bCanShrink )
				goto sec_exit;
			// For each row, the lowest bottom before and after the resize is compared, and the
			// difference is added to every control in later rows, so growth in several rows
			// accumulates. With a subreport at 1..2 grown by 1 and a TextBox at 2.5..3 in the next
			// row, the TextBox moves to 3.5..4.
			int base_index = 0;
			int last_index = resLine.Count;
			for (int outer = 0; outer < last_index; outer++)
			{
				int cur_index = base_index;
				base_index = (int)resLine[outer];
				// find max bottom inside the resLine<top,bottom>
				float maxResBottom = 0;
				float maxResBottomx = 0;
				for (int inner = cur_index; inner < base_index; inner++)
				{
					dle = m_pSortDList[inner];
					iterate_area = dle.GetBounds();
					if (iterate_area.Bottom > maxResBottom)
					{
						maxResBottom = iterate_area.Bottom;
					}
					if (m_bChangedArray[inner])
					{
						iterate_area.Height = m_pSizeArray[inner].Height;
						if (iterate_area.Bottom > maxResBottomx && ((iterate_area.Height != 0) || (dle == pSubReportControl)))
						{
							maxResBottomx = iterate_area.Bottom;
						}
					}
					else
					{
						if (iterate_area.Bottom > maxResBottomx) maxResBottomx = iterate_area.Bottom;
					}
				}
				if (maxResBottom != maxResBottomx)
				{
					// apply shift amount from cur_index to the last item
					for (int lower = base_index; lower < numControls; lower++)
					{
						// shift other controls in the section with difference of [bottom - newbottom]
						m_pShiftAmount[lower] += maxResBottomx - maxResBottom;
					}
				}
			}
			// The resize and the shifts are applied to the controls themselves. Lines count their
			// own bottom through GetLineBottom, and the lowest point becomes the caller's new
			// section extent.
			for (i = 0; i < numControls; i++)
			{
				dle = m_pSortDList[i];

				if (m_bChangedArray[i])
				{
					RectangleF newHeight_1 = dle.GetBounds();
					dle.Size = new System.Drawing.SizeF(dle.Size.Width, newHeight_1.Height + subReportShiftAmount); ;
				}
				iterate_area = dle.GetBounds();

				if (m_pShiftAmount[i] != 0.0)
				{
					iterate_area.Offset(0, m_pShiftAmount[i]);
					dle.SetBounds(iterate_area);
				}
				if (dle is Line)
					rcBottom = Math.Max(rcBottom, GrapeCity.QuaveRen.Layout.ProcessReport.GetLineBottom((Line)dle));
				else if (iterate_area.Bottom > rcBottom)
					rcBottom = iterate_area.Bottom;
			}
			pLastPosOnSection = rcBottom;
			// Bottom-anchored lines are moved to the new extent, and the break list is rebuilt
			// because page breaks may have moved with the shift.
			AnchorLines(pLastPosOnSection);

			PrepareBreakList();	// This needs to be prepared since the set of breaks may change
								// when the site of the section changes

		sec_exit:
			;
		}

		internal void AnchorLines()
		{
			// Uses the current Height as the anchor position.
			AnchorLines(this.Height);
		}
		/// <summary>
		/// Anchor lines at bottom (for HTML)
		/// </summary>
		/// <param name="height"></param>
		private void AnchorLines(float height)
		{
			foreach (ARControl control in this.EngineControls)
			{
				Line line = control as Line;
				if (line != null && line.AnchorBottom)
				{
					// The endpoint with the larger Y, compared within 0.001, moves to the given
					// height. A horizontal line sits 0.5/DpiY above it, so at 96 DPI a height of 2
					// gives 2 - 0.0052.
					int cmp = CompareCoordinate(line.Y1, line.Y2);
					if (cmp > 0)
					{
						// Adjust y1
						line.Y1 = height;
					}
					else if (cmp < 0)
					{
						// Adjust y2
						line.Y2 = height;
					}
					else
					{
						// Horizontal: Move up about a half pixel
						// to fit the line within the section bounds
						var graphics = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.ReferenceGraphics;
						float offset = 0.5f / graphics.DpiY;
						line.Y1 = line.Y2 = height - offset; 
					}
				}
			}
		}
        const float CoordCompareSensitivity = 0.001f;
		/// <summary>
		/// Values within 0.001 of each other count as equal, so 1.0004 and 1.0 compare as 0 and a
		/// nearly horizontal line is treated as horizontal.
		/// </summary>
		private static int CompareCoordinate(float v1, float v2)
		{
			if (Math.Abs(v1 - v2) <= CoordCompareSensitivity)
				return 0;
			return v1.CompareTo(v2);
		}

		/// <summary>
		/// Holds one subreport's layout progress across slices. Pieces, keyed by execID2, hold the
		/// length claimed in each uncommitted slice. CommitPieces folds them into m_totalRendered
		/// and clears them, while GetTotalPieceLengthOnPage sums those still pending.
		/// </summary>
		private class CSubProxy
		{
			public SubReport Control;
			private GrapeCity.QuaveRen.Layout.IExecReport m_execReport;
			public bool bBindingComplete;
			public bool bStarted;
			public bool bFinished;
			public uint status;
			public float execPos;
			public float m_totalRendered;
			public bool bCanGrow;
			public bool bCanShrink;

			public readonly int m_id;
			private System.Collections.ArrayList m_pieces;
			public CSubProxy(int id)
			{
				status = 0;
				bStarted = false;
				bBindingComplete = false;
				bFinished = false;
				m_totalRendered = 0;
				m_id = id;
			}
			/// <summary>
			/// A SectionReport is reached through its IExecReport. An object that is already an
			/// IExecReport is used as is, and anything else, null included, leaves the proxy
			/// without a report.
			/// </summary>
			public void SetExecReport(object obj)
			{
				if (obj is SectionReport)
				{
					m_execReport = ((SectionReport)obj).GetIExecReport();
				}
				else if (obj is GrapeCity.QuaveRen.Layout.IExecReport)
				{
					m_execReport = (GrapeCity.QuaveRen.Layout.IExecReport)obj;
				}
				else
				{
					m_execReport = null;
				}
			}

			public GrapeCity.QuaveRen.Layout.IExecReport GetReport()
			{
				if (m_execReport != null)
				{
					return m_execReport;
				}
				return null;
			}

			public int GetPieceCount()
			{
				if (m_pieces != null)
				{
					return m_pieces.Count;
				}
				return 0;
			}
			internal CSubProxy.ProxyPiece GetProxyPiece(int index)
			{
				return (CSubProxy.ProxyPiece)m_pieces[index];
			}

			internal void AddPiece(uint id, float len)
			{
				ProxyPiece piece = new ProxyPiece();
				piece.m_execID2 = id;
				piece.m_QLlength = len;
				if (m_pieces == null)
					m_pieces = new System.Collections.ArrayList();
				m_pieces.Add(piece);
			}

			/// <summary>
			/// A linear search by execID2. When nothing matches and bCreate is true, a piece with
			/// length 0 is appended and returned.
			/// </summary>
			public CSubProxy.ProxyPiece GetPiece(uint execid2, bool bCreate)
			{
				if (m_pieces != null)
				{
					int count = m_pieces.Count;
					for (int i = 0; i < count; i++)
					{
						ProxyPiece piece = (ProxyPiece)m_pieces[i];
						if (piece.m_execID2 == execid2)
							return piece;
					}
				}
				if (!bCreate)
					return null;
				ProxyPiece newpiece = new ProxyPiece();
				newpiece.m_execID2 = execid2;
				if (m_pieces == null) m_pieces = new System.Collections.ArrayList();
				m_pieces.Add(newpiece);
				return newpiece;
			}

			private void CleanupPieces()
			{
				if (m_pieces != null)
				{
					m_pieces.Clear();
				}
			}

			public void SetPieceQLLength(uint execid2, float length)
			{
				// GetPiece is called with creation enabled, so setting a length also registers a
				// piece for that execID2.
				ProxyPiece piece = GetPiece(execid2, true);
				if (piece != null)
					piece.m_QLlength = length;
			}

			public float GetTotalPieceLengthOnPage()
			{
				float len = 0;
				if (m_pieces != null)
				{
					for (int i = 0; i < m_pieces.Count; i++)
					{
						ProxyPiece piece = (ProxyPiece)m_pieces[i];
						len += piece.m_QLlength;
					}
				}
				return len;
			}

			public void CommitPieces()
			{
				if (m_pieces == null)
					return;
				for (int i = 0; i < m_pieces.Count; i++)
				{
					ProxyPiece piece = (ProxyPiece)m_pieces[i];
					m_totalRendered += piece.m_QLlength;
				}
				CleanupPieces();
			}

			internal class ProxyPiece
			{
				public uint m_execID2;
				public float m_QLlength;
			}
		}

		internal class SortSubReportProxiesByTopComparer : System.Collections.IComparer
		{
			int IComparer.Compare(object obj1, object obj2)
			{
				// Proxies are ordered by the Y of their control's location, with equal tops
				// comparing as 0. ArrayList.Sort is not stable, so proxies with the same top can
				// come out in either order.
				float delta = ((CSubProxy)(obj1)).Control.Location.Y - ((CSubProxy)(obj2)).Control.Location.Y;
				if (delta < 0) return -1;
				if (delta > 0) return 1;
				return 0;
			}
		}

		
		#endregion
		#endregion

		private class SectionBookmark
		{
			public float RelativeOffset;
			public string Text = "";
		}

		private System.Collections.ArrayList m_pendingBookmarks = null;

		/// <summary>
		/// Adds a bookmark to the list of bookmarks that will be added to this section.
		/// </summary>
		[DescriptionRes("Desc_Section_AddBookmark")]
		public void AddBookmark(string text)
		{
			// Null or empty text is ignored. Other bookmarks are placed at the top of the section.
			if (!string.IsNullOrEmpty(text))
				AddBookmark(text, 0);
		}

		internal void GetBookmarkCount(out int ctr)
		{
			// The list is created on demand, so a caller always gets a count, 0 for a section
			// without bookmarks.
			if (m_pendingBookmarks == null) 
				m_pendingBookmarks = new ArrayList();
			ctr = m_pendingBookmarks.Count;
		}

		/// <summary>
		/// Adds a bookmark to the list of bookmarks that will be added to this section.
		/// </summary>
		/// <param name="text">The text of the bookmark node.</param>
		/// <param name="sectionPosition">The relative position of the bookmark. This
		/// can range from 0-Height and a section header will be inserted for you if it
		/// begins away from the top of the section.</param>
		internal void AddBookmark(string text, float sectionPosition)
		{
			SectionBookmark bookmark = new SectionBookmark();
			if (m_pendingBookmarks == null) m_pendingBookmarks = new ArrayList();
			bookmark.Text = text;
			bookmark.RelativeOffset = sectionPosition;
			m_pendingBookmarks.Add(bookmark);
		}

		private void SavePendingBookmarks(System.IO.BinaryWriter binWriter)
		{
			// Each bookmark is written as its text followed by its offset, after the count.
			// LoadPendingBookmarks reads them back in that order.
			int count = m_pendingBookmarks == null ? 0 : m_pendingBookmarks.Count;
			binWriter.Write(count);
			for (int i = 0; i < count; i++)
			{
				SectionBookmark bookmark = (SectionBookmark)m_pendingBookmarks[i];
				binWriter.Write(bookmark.Text);
				binWriter.Write(bookmark.RelativeOffset);
			}
		}

		private void LoadPendingBookmarks(System.IO.BinaryReader binReader)
		{
			int count = binReader.ReadInt32();
			// A count of 0 clears the list to null, matching a section that never had bookmarks.
			if (count == 0)
			{
				m_pendingBookmarks = null;
				return;
			}
			if (m_pendingBookmarks != null) m_pendingBookmarks.Clear();
			else if (count != 0)
			{
				m_pendingBookmarks = new ArrayList();
			}
			for (int i = 0; i < count; i++)
			{
				SectionBookmark bookmark = new SectionBookmark();
				bookmark.Text = binReader.ReadString();
				bookmark.RelativeOffset = binReader.ReadSingle();
				m_pendingBookmarks.Add(bookmark);
			}
		}

		internal void ProcessPendingBookmarks(GrapeCity.QuaveRen.Document.Section.Page page, float ypos)
		{
			// Offsets are relative to the section, so a bookmark at 0.5 in a section drawn at y 3
			// lands at 3.5 on the page. The list is then dropped, so each bookmark is emitted only
			// once.
			int bmcount = m_pendingBookmarks == null ? 0 : m_pendingBookmarks.Count;
			for (int i = 0; i < bmcount; i++)
			{
				SectionBookmark bm = (SectionBookmark)m_pendingBookmarks[i];
				page.AddBookmark(bm.Text, ypos + bm.RelativeOffset);
			}
			CleanupPendingBookmarks();
		}

		internal void CleanupPendingBookmarks()
		{
			m_pendingBookmarks = null;
		}

		internal void MarkControlsForBelowSectionHeight()
		{
			// A control counts as below the section only when its top is strictly greater than
			// Height, so one starting exactly at the bottom edge is not marked.
			float height = Height;
			for (int i = 0; i < EngineControls.Count; i++)
			{
				ARControl ctrl = this.EngineControls[i];
				ctrl.m_bBelowSectionHeight = ctrl.GetBounds().Top > height;
			}
		}

		internal bool IsVisible()
		{
			return this.m_bVisible;
		}

		internal int Identity
		{
			get
			{
				return this._identity;
			}
		}

		internal void Render(GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, GrapeCity.QuaveRen.Layout.PageLayout.RegionData rData, LayoutDrawingLog drawingLog)
		{
			this.Render(cache, rData.m_page, drawingLog, rData.outRect.Location, rData.outRect.Width, rData.drawStartPos, rData.drawEndPos);
		}

		private SectionDrawContext GetDrawContext(Document.Section.Page page, PointF pageOffset, float pageWidth, float drawStartPos, float drawEndPos)
		{
			// The draw context records the slice's geometry, the section height and the repeat
			// flag, plus the Location of every CrossSectionPosition control keyed by that
			// control's identity.
			var drawContextParameters = new DrawContextParameters(pageOffset, pageWidth, drawStartPos, drawEndPos, Height, m_bIsRepeating);
			var sectionDrawContext = new SectionDrawContext(page.Identifier, Type, Identity, drawContextParameters);
			foreach (var crossSectionPositionControl in EngineControls.OfType<CrossSectionPosition>())
			{
				PointF pagePosition = new PointF(crossSectionPositionControl.Location.X, crossSectionPositionControl.Location.Y);
				var controlPosition = new ControlPosition(crossSectionPositionControl.ControlIdentity, pagePosition);
				sectionDrawContext.ControlPositions.Add(controlPosition);
			}
			return sectionDrawContext;
		}

		private static RectangleF CreateNonNegativeRectangleF(RectangleF original)
		{
			// Each negative component is clamped to 0 on its own: (-0.1, 2, 5, -1) becomes (0, 2,
			// 5, 0).
			return new RectangleF(
					original.X < 0 ? 0 : original.X,
					original.Y < 0 ? 0 : original.Y,
					original.Width < 0 ? 0 : original.Width,
					original.Height < 0 ? 0 : original.Height);
		}

		internal void Render(GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCache cache, Document.Section.Page page, LayoutDrawingLog drawingLog, PointF pageOffset, float pageWidth, float drawStartPos, float drawEndPos)
		{
			SectionDrawContext drawContext = GetDrawContext(page, pageOffset, pageWidth, drawStartPos, drawEndPos);
			drawingLog.AddSectionDrawContext(drawContext);


			page.SectionInfoBegin(Type, Name);

			// A drawEndPos of -1 marks the last piece, which runs from drawStartPos to the bottom
			// of the section.
			float drawHeight = drawEndPos - drawStartPos;
			bool lastPiece = drawEndPos == -1;
			if (lastPiece)
			{
				drawHeight = Height - drawStartPos;
			}

			bool needRestoreClip2 = false;
			// A clip is needed only for a partial slice. It spans the full page width and gets a
			// 0.1 margin at the top when the slice starts at the section top, and at the bottom
			// when it starts at the top or ends at the section height.
			if (drawStartPos != 0 || (!lastPiece && drawEndPos != Height))
			{
				page.SaveClip();

				// Prepare clip rectangle
				bool top = false, bottom = false;
				if (drawStartPos <= float.Epsilon)
				{
					top = true;
					bottom = true;
				}
				if (drawEndPos == Height)
				{
					bottom = true;
				}
				RectangleF clip = new RectangleF(0, pageOffset.Y - (top ? 0.1F : 0), page.Width, drawHeight + (bottom ? 0.1F : 0));
				// Prevent negative sizes
				page.IntersectClip(CreateNonNegativeRectangleF(clip));
				needRestoreClip2 = true;
			}
			RenderBackground(pageOffset, pageWidth, page, drawHeight);


			foreach (ARControl control in this.EngineControls)
			{
				RectangleF ctlBounds = control.GetBounds();
				// Controls are skipped when they end above the slice, start right of the page
				// width, start below the slice (unless this is the last piece) or start below the
				// section height. A control starting exactly at the height is drawn only when it
				// is a Line.
				if (ctlBounds.Bottom < drawStartPos) continue;
				if (ctlBounds.Left > pageWidth) continue;
				if (ctlBounds.Top > drawEndPos && !lastPiece) continue;
				if (ctlBounds.Top > m_height) continue;
				if (ctlBounds.Top != m_height || control is Line)
				{

					if (!needRestoreClip2)
					{
						// Without a slice clip, one is added lazily the first time a control
						// overflows the page width or the section height, and it is restored once
						// at the end.
						if (ctlBounds.Right > pageWidth || ctlBounds.Bottom - 0.00001f /* epsilon */ > m_height)
						{
							page.SaveClip();
							page.IntersectClip(pageOffset.X, pageOffset.Y, pageWidth, drawHeight);
							needRestoreClip2 = true;
						}
					}
					// Each control gets the visible part of itself: top is how far the slice
					// starts inside the control, and height is cut at the slice end. For slice
					// 1..2 and a control at 0.5..1.5, top is 0.5 and height stays 1, while the
					// page offset moves up by 1.
					float top = 0;
					float height = ctlBounds.Height;

					if (drawStartPos > ctlBounds.Top)
					{
						top = drawStartPos - ctlBounds.Top;
					}
					if (ctlBounds.Bottom > drawEndPos && lastPiece == false)
					{
						height = drawEndPos - ctlBounds.Top;
					}
					PointF offset = pageOffset;
					if (drawStartPos > 0)
					{
						offset.Y -= drawStartPos;
					}
					// A Picture with no visible height or no width is skipped.
					if (control is Picture && (top == height || ctlBounds.Width == 0))
						continue;
					control.Render(cache, page, offset, top, height);
				}
			}

			if (needRestoreClip2)
				page.RestoreClip();
			page.SectionInfoEnd();
		}

		private void RenderBackground(PointF pageOffset, float pageWidth, Document.Section.Page page, float paintHeight)
		{
			// The fill is skipped for Empty or Transparent colors and for a height of 0.
			// page.BackColor is set before FillRect is called.
			if (this.BackColor != Color.Empty && this.BackColor != System.Drawing.Color.Transparent && paintHeight != 0)
			{
				page.BackColor = this.BackColor;
				page.FillRect(pageOffset.X, pageOffset.Y, pageWidth, paintHeight);
			}
		}

		/// <summary>
		/// Removes the reference to the script engine from the section.
		/// </summary>
		internal void ClearScriptEngine()
		{
			m_scriptEngine = null;
		}

		/// <summary>
		/// Gives the Section a reference to the ReportDocument's script engine.
		/// </summary>
		/// <param name="report">The report holding the script engine.</param>
		internal void InitializeScriptEngine(SectionReport report)
		{
			// Control scripts are rebuilt from scratch. Only expressions that start with "=" or
			// name a calculated field are scripted; plain bound data fields are left to data
			// binding.
			m_scriptEngine = report.m_scriptEngine;
			m_controlScriptExpression = null;
			int numControls = m_controls.Count;
			for (int i = 0; i < numControls; i++)
			{
				ARControl ctrl = this.Controls[i];
				if (ctrl == null) continue;
				IEnumerable<string> expressions = GetExpressions(ctrl);
				foreach (string dataField in expressions)
				{
					string n = dataField;
					if (n == null) continue;
					if (!n.StartsWith("=") && report.CalculatedFields[n] == null) continue;
					if (n.StartsWith("=")) n = n.Substring(1).Trim();

					// All object fields are accessible through this call
					bool isBoundField = false;
					// The expression is resolved to its final text, with calculated fields
					// inlined. An expression that resolves to a bound field is skipped, so the
					// value is not produced twice.
					n = GetDataFieldExpressionString(report, n, out isBoundField);

					// issue fix #8268, script used for a bound field is incorrectly performing execution of field twice
					if (isBoundField) 
						continue;

					// Remove the parameter indicator 'param:'
					if (n != null) n = n.Replace("param:", string.Empty);

					// Create the script
					if (n == null) continue;

					// #9002 Delay initialization of m_controlScriptExpression until first valid script
					// is processed.
					if (m_controlScriptExpression == null)
					{
						m_controlScriptExpression = new ArrayList();
						m_controlScriptTarget = new ArrayList();
					}
					// Each expression treats the report as its this object and as the named item
					// "rpt", and resolves names through the report's handlers.
					DataDynamics.JaldaFen.DDExpression.Expression expr =
						new DataDynamics.JaldaFen.DDExpression.Expression(n);
					expr.SetThisObject(report);
					expr.AddNamedItem("rpt", report);
					expr.CheckNamedItem += new DataDynamics.JaldaFen.DDExpression.Expression.CheckNamedItemHandler(report.OnCheckNamedItem);
					expr.GetNamedValue += new DataDynamics.JaldaFen.DDExpression.Expression.GetNamedValueHandler(report.OnGetNamedValue);
					try
					{
						bool stat = expr.Parse();
						if (stat == false && string.IsNullOrEmpty(report.ExpressionErrorMessage))
						{
							var ex = new ReportScriptException(string.Format(GrapeCity.QuaveRen.Resources.SectionException2, ctrl.Name, dataField));
							ex.ErrorCode = ReportProcessingError.ScriptError;
							throw ex;
						}
					}
					catch (Exception)
					{
						if (string.IsNullOrEmpty(report.ExpressionErrorMessage))
						{
							string msg = string.Format(GrapeCity.QuaveRen.Resources.SectionException2, ctrl.Name, dataField);
						}
					}
					// The expression and its control are appended at the same index of the two
					// parallel lists, which RunControlScripts walks together.
					m_controlScriptExpression.Add(expr);
					m_controlScriptTarget.Add(ctrl);
				}
			}

			// The group value is scripted only when DataField starts with "=" or names a
			// calculated field, parameter or field. Otherwise the group value expression is
			// cleared.
			if (m_dataField != null)
			{
				string n = m_dataField;
				if (n.StartsWith("=") == false && report.CalculatedFields[n] == null &&
					report.Parameters[n] == null && report.Fields[n] == null)
				{
					m_groupValueScriptExpression = null;
					return;
				}

				if (n.StartsWith("=")) n = n.Substring(1).Trim();

				bool isBoundField = false;
				n = GetDataFieldExpressionString(report, n, out isBoundField);

				// Remove the parameter indicator 'param:'
				if (n != null) n = n.Replace("param:", string.Empty);

				// Create the script
				if (n == null)
				{
					m_groupValueScriptExpression = null;
					return;
				}

				if (isBoundField)
					return;

				DataDynamics.JaldaFen.DDExpression.Expression expr =
					new DataDynamics.JaldaFen.DDExpression.Expression(n);
				expr.SetThisObject(report);
				expr.AddNamedItem("rpt", report);
				expr.CheckNamedItem += new DataDynamics.JaldaFen.DDExpression.Expression.CheckNamedItemHandler(report.OnCheckNamedItem);
				expr.GetNamedValue += new DataDynamics.JaldaFen.DDExpression.Expression.GetNamedValueHandler(report.OnGetNamedValue);
				// A parse failure here is rethrown as a ReportScriptException with the ScriptError
				// code when the report has no expression error message of its own.
				try
				{
					bool stat = expr.Parse();
					if (stat == false && string.IsNullOrEmpty(report.ExpressionErrorMessage))
					{
						var ex = new ReportScriptException(string.Format(GrapeCity.QuaveRen.Resources.SectionException3, _name, m_dataField));
						ex.ErrorCode = ReportProcessingError.ScriptError;
						throw ex;
					}
				}
				catch (Exception ee)
				{
					if (string.IsNullOrEmpty(report.ExpressionErrorMessage))
					{
						var ex = new ReportScriptException(string.Format(GrapeCity.QuaveRen.Resources.SectionException3, _name, m_dataField), ee);
						ex.ErrorCode = ReportProcessingError.ScriptError;
						throw ex;
					}
				}
				m_groupValueScriptExpression = expr;
			}
			else
				m_groupValueScriptExpression = null;
		}

		#region GetExpressions

		/// <summary>
		/// DataField is yielded first, then the SupplementDataField for a Barcode. Either may be
		/// null, so callers filter.
		/// </summary>
		private static IEnumerable<string> GetExpressions(ARControl control)
		{
			yield return control.DataField;
			var barcode = control as Barcode;
			if (barcode != null)
				yield return barcode.SupplementDataField;
		}
		#endregion

		/////////
		/////// dangerous and situation specific, very bug-prone code, use with caution
		///////
		/// <summary>
		/// Gets the string containing the expression needed to assign to the script control.
		/// </summary>
		/// <param name="report">The report parent since the fields are stored in the parent report.</param>
		/// <param name="dataField">The string containing the field information.</param>
		/// <returns></returns>
		internal static string GetDataFieldExpressionString(SectionReport report, string dataField, out bool isBoundField)
		{
			// The result is the text to compile, or null when it cannot be parsed. isBoundField
			// reports that a bound field should be read directly. Calculated fields are resolved
			// once and cached in expressionString.
			isBoundField = false;
			string str = null;
			GrapeCity.QuaveRen.Data.FieldCollection reportfields = report.AllFields();
			System.Collections.Specialized.StringCollection fieldsInUse = new System.Collections.Specialized.StringCollection();
			GrapeCity.QuaveRen.Data.Field field = reportfields[dataField];

			if (field != null)
			{
				// When dataField is bound
				if (field.cookie >= 0) 
				{
					isBoundField = true;
					return dataField;
				}

				// When dataField is a parameter or simple calculated field, we simply return dataField that we have passed.
				if (field.cookie == -1) // cookie: -1 - parameters; -2 - calculated fields
				{
					return dataField;
				}

				// When dataField is a complex calculated field
				if (field.cookie == -2)
				{
					if (field.expressionString != null)
						return field.expressionString;

					GrapeCity.QuaveRen.Data.Field tmpField;
					// When the formula in the complex calculated field consists of a field only, 
					// i.e. no expression is present
					tmpField = reportfields[field.Formula];
					if (tmpField != null)
					{
						// When the referenced field is a bound field
						if (tmpField.cookie >= 0)
						{
							isBoundField = true;
							return tmpField.Name;
						}
						// When the formula in the complex calculated field is an expression
						str = field.Formula;

						if (str == null)
							return dataField;
					}
						// When the formula in the complex calculated field consists of an expression
					else
					{
						str = field.Formula;
						if (str == null)
							return dataField;
					}
				}
			}
			else
			{
				str = dataField;
			}
			str = str.Trim();
			if (str.StartsWith("="))
			{
				str = str.Substring(1).Trim();
			}
		// Example: with Grand = "=Total*2" and Total = "=Price*Qty", where Price and Qty are
		// bound, the text "Total*2" has Total replaced by its formula, giving "Price*Qty*2". The
		// text is reparsed here until no unresolved calculated field remains.
		takeAnother:
			Expression scriptController = new Expression(str);
			scriptController.DontThrowExceptionInResolveIDStack =true;
			scriptController.SetThisObject(report);
			scriptController.AddNamedItem("rpt", report);
			scriptController.CheckNamedItem += new DataDynamics.JaldaFen.DDExpression.Expression.CheckNamedItemHandler(report.OnCheckNamedItem);
			scriptController.GetNamedValue += new DataDynamics.JaldaFen.DDExpression.Expression.GetNamedValueHandler(report.OnGetNamedValue);

			bool isParsed;
			try
			{
				isParsed = scriptController.Parse();
			}
			catch (Exception)
			{
				// If parsing throws, a calculated field falls back to its default value and the
				// caller receives null.
				if (field != null && field.cookie == -2)
				{
					field.Value = field.DefaultValue;
				}
				return null;		// cannot process this field at all.
			}
			// Parameter names are de-duplicated before lookup, so each name is handled once per
			// pass.
			int paramsCount = scriptController.Params.Count;
			ArrayList paramsNames = new ArrayList();
			for (int i = 0; i < paramsCount; ++i)
			{
				string str2 = scriptController.Params[i] as string;
				if (str2 != null)
				{
					if (!paramsNames.Contains(str2))
						paramsNames.Add(str2);
				}
			}
			paramsCount = paramsNames.Count;
			for (int i = 0; i < paramsCount; i++)
			{
				string p = paramsNames[i] as string;
				if (p != null) 
				{
					GrapeCity.QuaveRen.Data.Field tmp = reportfields[p];
					if (tmp != null)
					{
						if (tmp.cookie >= 0 || tmp.cookie == -1)
						{ // bound or parameter
							;
						}
						else if (tmp.cookie == -2)
						{
							// fieldsInUse records every name already inlined. When the same name
							// shows up again after its own inlining and it has a formula, the
							// field refers to itself, and the method throws a circular reference
							// error instead of looping forever.
							if (!fieldsInUse.Contains(p))
							{
								fieldsInUse.Add(p);
								string strOld= str;
								if (tmp.Formula != null)
								{
									string imported = tmp.Formula.TrimStart();
									if (imported.StartsWith("="))
										imported = imported.Substring(1);
									str = str.Replace(p, imported);
								}
								if (strOld == str) continue;// there is no way to handle the field like this
								// we need to rescript
								scriptController.CheckNamedItem -= new DataDynamics.JaldaFen.DDExpression.Expression.CheckNamedItemHandler(report.OnCheckNamedItem);
								scriptController.GetNamedValue -= new DataDynamics.JaldaFen.DDExpression.Expression.GetNamedValueHandler(report.OnGetNamedValue);
								scriptController = null;
								goto takeAnother;
							}
							if (tmp.Formula != null) throw new Exception("Evaluation of field " + dataField + " led to circular field Reference");
						}
					}
				}
			}

			// Permits calculated fields to appear first in possible expression of the given
			// calculated field.
			if (field != null && field.cookie == -2)
				field.expressionString = str;
			fieldsInUse.Clear(); fieldsInUse = null;
			scriptController.CheckNamedItem -= new DataDynamics.JaldaFen.DDExpression.Expression.CheckNamedItemHandler(report.OnCheckNamedItem);
			scriptController.GetNamedValue -= new DataDynamics.JaldaFen.DDExpression.Expression.GetNamedValueHandler(report.OnGetNamedValue);
			return str;
		}

		internal bool HasControlScripts()
		{
			// True when any control has an expression that starts with "=". Calculated field names
			// without "=" are not counted.
			for (var i = 0; i < Controls.Count; i++)
			{
				if (GetExpressions(Controls[i])
					.Where(expr => expr != null)
					.Any(expr => expr.StartsWith("=")))
				{
					return true;
				}
			}
			return false;
		}

		internal object RunGroupValueScript()
		{
			// Null means no group value script was prepared. Only a NullReferenceException is
			// wrapped into a ReportScriptException; other exceptions pass through unchanged.
			if (m_groupValueScriptExpression == null)
				return null;
			try
			{
				return m_groupValueScriptExpression.Execute();
			}
			catch (NullReferenceException ex)
			{
                var rex = new ReportScriptException(string.Format(GrapeCity.QuaveRen.Resources.DataFieldExecutionError, m_groupValueScriptExpression.Expr), ex);
				rex.ErrorCode = ReportProcessingError.ScriptError;
				throw rex;
			}
		}

		internal bool RunControlScripts(SectionReport report)
		{
			// No prepared scripts counts as success. The method returns true whatever the
			// individual scripts do.
			if (m_controlScriptExpression == null)
				return true;
			for (int i = 0, cnt = m_controlScriptExpression.Count; i < cnt; i++)
			{
				GrapeCity.QuaveRen.Controls.IControlInternal control = 
					m_controlScriptTarget[i] as GrapeCity.QuaveRen.Controls.IControlInternal;
				if (control == null)
					continue;

				DataDynamics.JaldaFen.DDExpression.Expression ds = 
					(DataDynamics.JaldaFen.DDExpression.Expression)m_controlScriptExpression[i];

				string lastControlDataField = string.Empty;
				try
				{
					bool isBarcodeSupplyment = false;

					// Check if dealing with Barcode and supplementary text 
					// It has to be assigned to SupplementaryTextField.Value.
					Barcode barcode = control as Barcode;
					// A Barcode's script feeds the supplementary text when it equals the
					// SupplementDataField, or equals that field with its first character removed
					// and trimmed, the form that InitializeScriptEngine compiles from a "="
					// expression.
					if (barcode != null)
					{
						string supplementaryField = barcode.SupplementDataField;
						string script = ds.Expr;
						isBarcodeSupplyment = 
							string.IsNullOrEmpty(supplementaryField) == false && 
							(script.Equals(supplementaryField) || script.Equals(supplementaryField.Substring(1).Trim()));
					}

					object result = ds.Execute();
					GrapeCity.QuaveRen.Data.FieldCollection reportfields = report.AllFields();

					lastControlDataField = isBarcodeSupplyment ? barcode.SupplementDataField : ((ARControl)control).DataField;
					GrapeCity.QuaveRen.Data.Field field = reportfields[lastControlDataField];

					Action<object> assigner;
					// Page totals in a PageFooter TextBox and grand or page totals in a
					// ReportFooter TextBox are not overwritten. For a calculated field its Value
					// is still updated, with the result or, when null, the field's default.
					bool assign = !(this is PageFooter) || !(control is TextBox) || ((TextBox)control).SummaryType != SummaryType.PageTotal;
					if (this is ReportFooter && control is TextBox)
					{
						if (((TextBox)control).SummaryType == SummaryType.GrandTotal || 
							((TextBox)control).SummaryType == SummaryType.PageTotal)
						{
							assign = false;
						}
					}
					if (isBarcodeSupplyment)
						assigner = control.SetSecondaryBoundValue;
					else					
						assigner = control.SetDefaultBoundValue;
					if (field != null && field.cookie == -2)
					{
						field.Value = result ?? field.DefaultValue;
						if (assign)
							assigner(field.Value);
					}
					else if (assign)
						assigner(result);
				}
				catch (Exception)
				{
					// A failing script does not stop the loop: the control shows the report's
					// error message, or a formatted message naming the control and its data field.
					if (string.IsNullOrEmpty(report.ExpressionErrorMessage))
						control.SetDefaultBoundValue(string.Format(Resources.SectionException2, (control as ARControl).Name, lastControlDataField));
					else
						control.SetDefaultBoundValue(report.ExpressionErrorMessage);
				}
			}
			return true;
		}

		[DefaultValue(null), Category("Data"), TypeConverter(typeof(StringConverter)), DescriptionRes("Desc_ARControl_Tag")]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		private object _tag;

		/// <summary>
		/// Overrideable method for reading attributes from the summary section node.
		/// </summary>
		/// <param name="node">The node with attributes.</param>
		internal void XMLReadAttributes(System.Xml.XmlNode node)
		{
			// Each property is reset to its default before its attribute is read, so a section
			// loaded twice does not keep values from the first read. Values go through the
			// PropertyDescriptors when they exist, so setters and designer notifications take
			// part.
			PropertyDescriptorCollection pdc =
				 System.ComponentModel.TypeDescriptor.GetProperties(this);

			System.Xml.XmlNode attr;

			//SectionReportModel::Section
			bool vBool = false;
			attr = node.Attributes.GetNamedItem("Name");
			if (attr != null)
			{
				// Unsited sections store the name directly. Sited ones go through the descriptor
				// and then force the site's name when it still differs.
				if (_site == null)
					_name = attr.Value;
				else if (_site.Name.CompareTo(attr.Value) != 0)
				{
					PropertyDescriptor pd = pdc["Name"];
					if (pd != null)
						pd.SetValue(this, attr.Value);
					if (_site.Name.CompareTo(attr.Value) != 0)
						_site.Name = attr.Value;
				}
			}

			this.Visible = true; // Should be initialized, otherwise if XML lacks it, Section created before and hidden will remain unchanged.
			if (XmlNames.ReadBool(node, "Visible", ref vBool))
			{
				PropertyDescriptor pd = pdc["Visible"];
				if (pd != null)
					pd.SetValue(this, vBool);
			}

			_repeatToFill = false;
			if (XmlNames.ReadBool(node, "RepeatToFill", ref vBool))
				_repeatToFill = vBool;

			m_bPrintAtBottom = false;
			if (XmlNames.ReadBool(node, "PrintAtBottom", ref vBool))
			{
				PropertyDescriptor pd = pdc["PrintAtBottom"];
				if (pd != null)
					pd.SetValue(this, vBool);
			}

			m_height = float.Parse(GrapeCity.QuaveRen.Resources.DefaultSectionHeight);
			attr = node.Attributes.GetNamedItem("Height");
			if (attr != null)
			{
				// Height and column spacing are stored in the XML as values multiplied by 1440 and
				// are divided by 1440 on reading, the inverse of WriteXml.
				PropertyDescriptor pd = pdc["Height"];
				if (pd != null)
					pd.SetValue(this, float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture) / 1440f);
			}

			if (this.Type == Document.Section.SectionType.Detail)
			{
				m_columnCount = DEFAULT_COLUMNCOUNT;
				attr = node.Attributes.GetNamedItem("ColumnCount");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["ColumnCount"];
					if (pd != null)
						pd.SetValue(this, int.Parse(attr.Value));
				}

				m_colDirection = DEFAULT_COLUMNDIRECTION;
				attr = node.Attributes.GetNamedItem("ColumnDirection");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["ColumnDirection"];
					if (pd != null)
						pd.SetValue(this, (ColumnDirection)int.Parse(attr.Value));
				}

				m_columnSpacing = DEFAULT_COLUMNSPACING;
				attr = node.Attributes.GetNamedItem("ColumnSpacing");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["ColumnSpacing"];
					if (pd != null)
						pd.SetValue(this, float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture) / 1440f);
				}
			}

			//DSection

			m_bUnderlayNext = false;
			if (XmlNames.ReadBool(node, "UnderlayNext", ref vBool))
			{
				PropertyDescriptor pd = pdc["UnderlayNext"];
				if (pd != null)
					pd.SetValue(this, vBool);
			}

			//DGroupHeader
			if (Type == Document.Section.SectionType.GroupHeader)
			{
				m_dataField = null;
				attr = node.Attributes.GetNamedItem("DataField");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["DataField"];
					if (pd != null)
						pd.SetValue(this, attr.Value);
				}

				m_grpKeepTogether = GroupKeepTogether.None;
				attr = node.Attributes.GetNamedItem("GroupKeepTogether");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["GroupKeepTogether"];
					if (pd != null)
						pd.SetValue(this, (GroupKeepTogether)int.Parse(attr.Value));
				}

				m_columnGrpKeepTogether = false;
				// The presence of ColKeepTogether alone turns the option on, whatever its value,
				// because WriteXml writes it only when true.
				attr = node.Attributes.GetNamedItem("ColKeepTogether");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["ColumnGroupKeepTogether"];
					if (pd != null)
						pd.SetValue(this, true);
				}

				m_repeatStyle = RepeatStyle.None;
				attr = node.Attributes.GetNamedItem("RepeatStyle");
				if (attr != null)
				{
					PropertyDescriptor pd = pdc["RepeatStyle"];
					if (pd != null)
						pd.SetValue(this, (RepeatStyle)int.Parse(attr.Value));
				}
			}

			m_bColumnLayout = true;
			// The presence of ColumnLayout alone turns column layout off, because WriteXml writes
			// it only when false.
			attr = node.Attributes.GetNamedItem("ColumnLayout");
			if (attr != null)
			{
				PropertyDescriptor pd = pdc["ColumnLayout"];
				if (pd != null)
					pd.SetValue(this, false);
			}

			int vInt;
			vInt = 0;
			// BackStyle 0 or a missing BackStyle gives Transparent. Otherwise BackColor is read,
			// with White used when it is missing. WriteXml writes BackStyle 1 for any
			// non-transparent color and BackColor only when it is not White, so White round-trips
			// as BackStyle alone.
			attr = node.Attributes.GetNamedItem("BackStyle");
			if (attr != null)
				vInt = int.Parse(attr.Value);
			PropertyDescriptor pdd = pdc["BackColor"];
			// BackStyle 0 means transparent. Otherwise BackColor is read, with a missing value
			// giving white.
			if (vInt == 0)
				pdd.SetValue(this, Color.Transparent);
			else
			{
				vInt = ARUtils.ColorToRGBInt(Color.White);
				if (XmlNames.ReadInt32(node, "BackColor", ref vInt))
					pdd.SetValue(this, ARUtils.RGBIntToColor(vInt));
				else
					pdd.SetValue(this, Color.White);
			}

			m_newPage = DEFAULT_NEWPAGE;
			attr = node.Attributes.GetNamedItem("NewPage");
			if (attr != null)
			{
				PropertyDescriptor pd = pdc["NewPage"];
				if (pd != null)
					pd.SetValue(this, (NewPage)int.Parse(attr.Value));
			}

			m_newColumn = DEFAULT_NEWCOLUMN;
			attr = node.Attributes.GetNamedItem("NewColumn");
			if (attr != null)
			{
				PropertyDescriptor pd = pdc["NewColumn"];
				if (pd != null)
					pd.SetValue(this, (NewColumn)int.Parse(attr.Value));
			}

			m_bKeepTogether = false;
			if( XmlNames.ReadBool(node, "KeepTogether", ref vBool))
			{
				PropertyDescriptor pd = pdc["KeepTogether"];
				if( pd != null )
					pd.SetValue(this, vBool);
			}

			CanShrink = false;
			if (XmlNames.ReadBool(node, "CanShrink", ref vBool))
			{
				PropertyDescriptor pd = pdc["CanShrink"];
				if (pd != null)
					pd.SetValue(this, vBool);
			}

			CanGrow = true;
			if (XmlNames.ReadBool(node, "CanGrow", ref vBool))
			{
				PropertyDescriptor pd = pdc["CanGrow"];
				if (pd != null)
					pd.SetValue(this, vBool);
			}

			string val = null;
			XmlNames.ReadString(node, "Tag", ref val);
			PropertyDescriptor descriptor = pdc["Tag"];
			if (descriptor == null)
				_tag = val;
			else
				descriptor.SetValue(this, val);
		}

		internal void WriteXml(System.Xml.XmlElement sectionNode)
		{
			// Type
			System.Xml.XmlAttribute attr = sectionNode.OwnerDocument.CreateAttribute("Type");
			// Type is written first and always, using the same names TypeNameToType accepts.
			switch (this.Type)
			{
				case Document.Section.SectionType.Detail:
					attr.Value = "Detail";
					break;
				case Document.Section.SectionType.GroupFooter:
					attr.Value = "GroupFooter";
					break;
				case Document.Section.SectionType.GroupHeader:
					attr.Value = "GroupHeader";
					break;
				case Document.Section.SectionType.PageFooter:
					attr.Value = "PageFooter";
					break;
				case Document.Section.SectionType.PageHeader:
					attr.Value = "PageHeader";
					break;
				case Document.Section.SectionType.ReportFooter:
					attr.Value = "ReportFooter";
					break;
				case Document.Section.SectionType.ReportHeader:
					attr.Value = "ReportHeader";
					break;
			}
			sectionNode.Attributes.Append(attr);
			ARUtils.WriteStringAttr(sectionNode, "Name", this.Name);

			//SectionReportModel::Section
			if (m_bVisible != true)
				ARUtils.WriteBoolAttr(sectionNode, "Visible", m_bVisible);

			if (m_bPrintAtBottom != false)
				ARUtils.WriteBoolAttr(sectionNode, "PrintAtBottom", m_bPrintAtBottom);

			// Height is always written, multiplied by 1440 and formatted with the invariant
			// culture. The other attributes below appear only when they differ from their
			// defaults, which XMLReadAttributes relies on when it resets values first.
			ARUtils.WriteStringAttr(sectionNode, "Height", (this.Height * 1440.0F).ToString(System.Globalization.CultureInfo.InvariantCulture));

			if (Type == Document.Section.SectionType.Detail)
			{
				if (m_columnCount != DEFAULT_COLUMNCOUNT)
					ARUtils.WriteI4Attr(sectionNode, "ColumnCount", m_columnCount);

				if (m_colDirection != DEFAULT_COLUMNDIRECTION)
					ARUtils.WriteI4Attr(sectionNode, "ColumnDirection", (int)m_colDirection);

				if (m_columnSpacing != DEFAULT_COLUMNSPACING)
					ARUtils.WriteI4Attr(sectionNode, "ColumnSpacing", (int)(m_columnSpacing * 1440f));

				// RepeatToFill is written only for Detail sections, although the reader accepts it
				// on any section.
				if (_repeatToFill)
					ARUtils.WriteBoolAttr(sectionNode, "RepeatToFill", _repeatToFill);
			}

				//DSection
			if (m_bUnderlayNext != false)
				ARUtils.WriteBoolAttr(sectionNode, "UnderlayNext", m_bUnderlayNext);

			//DGroupHeader
			if (Type == Document.Section.SectionType.GroupHeader)
			{
				if (m_dataField != null)
					ARUtils.WriteStringAttr(sectionNode, "DataField", m_dataField);

				if (m_grpKeepTogether != DEFAULT_GRPKEEPTOGETHER)
					ARUtils.WriteI4Attr(sectionNode, "GroupKeepTogether", (int)m_grpKeepTogether);

				if (m_columnGrpKeepTogether != DEFAULT_COLUMNGRPKEEPTOGETHER)
					ARUtils.WriteBoolAttr(sectionNode, "ColKeepTogether", (bool)(m_columnGrpKeepTogether == true));

				if (m_repeatStyle != DEFAULT_REPEATSTYLE)
					ARUtils.WriteI4Attr(sectionNode, "RepeatStyle", (int)m_repeatStyle);
			}

			if (Type == Document.Section.SectionType.GroupHeader || Type == Document.Section.SectionType.GroupFooter)
			{
				if (m_bColumnLayout != true)
					ARUtils.WriteBoolAttr(sectionNode, "ColumnLayout", m_bColumnLayout);
			}
			if (BackColor != Color.Transparent)
				ARUtils.WriteI4Attr(sectionNode, "BackStyle", 1);

			if (BackColor != Color.White)
				ARUtils.WriteI4Attr(sectionNode, "BackColor", ARUtils.ColorToRGBInt(BackColor));

			if (m_newPage != DEFAULT_NEWPAGE)
				ARUtils.WriteI4Attr(sectionNode, "NewPage", (int)m_newPage);

			if (m_newColumn != DEFAULT_NEWCOLUMN)
				ARUtils.WriteI4Attr(sectionNode, "NewColumn", (int)m_newColumn);

			if (m_bKeepTogether != DEFAULT_KEEPTOGETHER)
				ARUtils.WriteBoolAttr(sectionNode, "KeepTogether", m_bKeepTogether);

			if (CanGrow != DEFAULT_CANGROW)
				ARUtils.WriteBoolAttr(sectionNode, "CanGrow", CanGrow);

			if (CanShrink != DEFAULT_CANSHRINK)
				ARUtils.WriteBoolAttr(sectionNode, "CanShrink", CanShrink);

			if (_tag != null)
				ARUtils.WriteObjectAttr(sectionNode, "Tag", _tag);

			// Controls are written after all section attributes, inside the same element.
			this.Controls.WriteXml(sectionNode);
		}
		bool IPersistSection.WriteXml(System.Xml.XmlElement sectionNode)
		{
			WriteXml(sectionNode);
			return true;
		}
		bool IPersistSection.ReadXml(System.Xml.XmlNode sectionNode)
		{
			// Section attributes are read before the controls, and the controls are read with the
			// owning report.
			XMLReadAttributes(sectionNode);
			this.Controls.ReadXml(sectionNode, _report);
			return true;
		}

        internal bool SubReportsInProgress()
        {
            if (m_subReports != null)
            {
                // True while any proxy with a visible control is unfinished and neither complete
                // nor empty.
                foreach (CSubProxy cs in m_subReports)
                {
                    if (!cs.bFinished &&
                        cs.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_COMPLETE &&
                        cs.status != GrapeCity.QuaveRen.Layout.RenderFlag.RENDER_EMPTY &&
                        cs.Control.Visible)
                        return true;
                }
            }
            return false;
        }

        internal void FireBeforePrint(SectionReport report)
        {
            // The event handlers run first, then the script method named after the section, such
            // as "Detail1_BeforePrint" for a section called Detail1.
            if (BeforePrint != null)
                BeforePrint(this, EventArgs.Empty);
            if (m_scriptEngine != null)
                m_scriptEngine.ExecuteMethod(string.Format("{0}_BeforePrint", Name));
        }

        internal void FireAfterPrint(SectionReport report)
        {
            // Same order as FireBeforePrint, ending with the "<Name>_AfterPrint" script method.
            if (AfterPrint != null)
                AfterPrint(this, EventArgs.Empty);
            if (m_scriptEngine != null)
                m_scriptEngine.ExecuteMethod(string.Format("{0}_AfterPrint", Name));
		}

		/// <summary>
		/// The queue holds the original control values in the order FillControlsWithEmptyData
		/// visits them. _isEmptyForTheFirstTime lets only the first blanking after a restore record
		/// values, so repeated blanking does not queue duplicates.
		/// </summary>
		private Queue _controlsValues = new Queue();
		private bool _isEmptyForTheFirstTime = true;

		private void PreserveValue<TP>(TP propValue)
		{
			if (_isEmptyForTheFirstTime)
				_controlsValues.Enqueue(propValue);
		}

		private TR RetrieveValue<TR>()
		{
			return (TR)_controlsValues.Dequeue();
		}

		internal void RestoreDataAfterRepeatDetails()
		{
			// Values are dequeued in the same control order and per-control sequence they were
			// stored in: Barcode text then supplement text, CheckBox Checked then text. The loop
			// stops once the queue is empty.
			_isEmptyForTheFirstTime = true;
			foreach (ARControl ctrl in this.Controls)
			{
				if (_controlsValues.Count == 0) return;

				if (ctrl is TextBox)
					((TextBox)ctrl).Text = RetrieveValue<string>();
				else if (ctrl is Label)
					((Label)ctrl).Text = RetrieveValue<string>();
				else if (ctrl is RichTextBox)
					((RichTextBox)ctrl).Text = RetrieveValue<string>();
				else if (ctrl is Barcode)
				{
					((Barcode)ctrl).Text = RetrieveValue<string>();
					((Barcode)ctrl).SupplementText = RetrieveValue<string>();
				}
				else if (ctrl is CheckBox)
				{
					var checkBoxCtrl = (CheckBox)ctrl;
					checkBoxCtrl.Checked = RetrieveValue<bool>();
					checkBoxCtrl.Text = RetrieveValue<string>();
				}
				else if (ctrl is Picture)
					((Picture)ctrl).Image = RetrieveValue<System.Drawing.Image>();
			}
		}

		private void FillControlsWithEmptyData()
		{
			// Text is cleared, check boxes are unchecked and images removed, with originals queued
			// for RestoreDataAfterRepeatDetails. FireFormat calls this after control scripts run,
			// so the blank values win.
			foreach (ARControl ctrl in this.Controls)
			{
				if (ctrl is TextBox)
				{
					TextBox textCtrl = (TextBox)ctrl;
					PreserveValue(textCtrl.Text);
					textCtrl.Text = "";
				}
				else if (ctrl is Label)
				{
					Label labelCtrl = (Label)ctrl;
					PreserveValue(labelCtrl.Text);
					labelCtrl.Text = "";
				}
				else if (ctrl is RichTextBox)
				{
					RichTextBox rtbCtrl = (RichTextBox)ctrl;
					PreserveValue(rtbCtrl.Text);
					rtbCtrl.Text = "";
				}
				else if (ctrl is Barcode)
				{
					Barcode bcCtrl = (Barcode)ctrl;
					PreserveValue(bcCtrl.Text);
					PreserveValue(bcCtrl.SupplementText);
					bcCtrl.Text = "";
					bcCtrl.SupplementText = "";
				}
				else if (ctrl is CheckBox)
				{
					CheckBox chkCtrl = (CheckBox)ctrl;
					PreserveValue(chkCtrl.Checked);
					PreserveValue(chkCtrl.Text);
					chkCtrl.Checked = false;
					chkCtrl.Text = "";
				}
				else if (ctrl is Picture)
				{
					Picture picCtrl = (Picture)ctrl;
					PreserveValue(picCtrl.Image);
					picCtrl.Image = null;
				}
			}
			_isEmptyForTheFirstTime = false;
		}

		private bool _subReportReadyExecuted = true;

		internal void FireFormat(SectionReport report, PointF location)
		{
			// The location is stored first, so CurrentLocation is valid in Format handlers and
			// scripts.
			CurrentLocation = location;

			SR_EnsureExecEnvironmentSave();
			// Control scripts are skipped for group footers and for repeating group headers, so a
			// repeated header keeps the values computed for its first appearance.
			bool skipScript =
				this.Type == GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader
				&& m_bIsRepeating;
			if (this.Type != GrapeCity.QuaveRen.Document.Section.SectionType.GroupFooter && skipScript == false)
			{
				RunControlScripts(report);
			}

			#region To Repeat On DataField(s)
			if (IsRepeated)
			{
				FillControlsWithEmptyData();
			}
			#endregion
			// The order is: scripts, blanking for repeated sections, the Format event, the
			// "<Name>_Format" script method, and finally fresh subreport proxies, so each
			// formatting of the section starts its subreports over.
			RaiseFormat();

			if (m_scriptEngine != null)
				m_scriptEngine.ExecuteMethod(string.Format("{0}_Format", Name));

			RestartSubReports(report);
		}
	}
}
