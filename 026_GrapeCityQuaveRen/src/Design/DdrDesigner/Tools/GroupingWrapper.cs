/*
 * Exposes a report model Grouping to the designer's property editing by forwarding each property
 * to the wrapped object. Setters compare against the current value first, and only on a change do
 * they write to the model and notify the owning report item's change service, so assigning an
 * unchanged value raises nothing. The two page-break flags are views over one BreakLocation on the
 * model's PageBreak, and each setter rebuilds that location from both flags. Initialize rebinds
 * the wrapper to another grouping and owner and drops the cached group-expression list, so the
 * list is rebuilt against the new grouping.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class GroupingWrapper : Component
	{
		private Grouping _realGrouping;
		private ReportItem _owner;
	    private ExpressionInfoCollectionBindingList _groupExpressions;

		/// <summary>
		/// Leaves _owner null, so edits made through a wrapper built this way change the new
		/// Grouping but raise no change notification.
		/// </summary>
		public GroupingWrapper()
		{
			_realGrouping = new Grouping();
		}

		public GroupingWrapper(Grouping grouping, ReportItem owner)
		{
			Initialize(grouping, owner);
		}

		#region Public methods

		public void Initialize(Grouping realGrouping, ReportItem owner)
		{
			_realGrouping = realGrouping;
			_owner = owner;
		    // Clearing the cache matters because the binding list is bound to the old grouping and
		    // owner; the next GroupExpressions read builds a fresh one.
		    _groupExpressions = null;
		}

		#endregion

		private void RaiseComponentChanged()
		{
			// Notification is skipped silently when there is no owner, the owner is not sited, or
			// the site offers no change service.
			if (_owner == null || _owner.Site == null)
				return;
		
			IComponentChangeService changeService = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changeService == null)
				return;

			// Passes null for the member and for the old and new values, so listeners learn only
			// that the owner changed, not which property or from what.
			changeService.OnComponentChanged(_owner, null, null, null);
		}

		#region Public properties
		
		public string DataCollectionName
		{
			get
			{
				return _realGrouping.DataCollectionName;
			}
			set
			{
				if (_realGrouping.DataCollectionName == value)
					return;
				_realGrouping.DataCollectionName = value;
				RaiseComponentChanged();
			}
		}

		public string DataElementName
		{
			get
			{
				return _realGrouping.DataElementName;
			}
			set
			{
				if (_realGrouping.DataElementName == value)
					return;
				_realGrouping.DataElementName = value;
				RaiseComponentChanged();
			}
		}

		public DataElementOutput DataElementOutput
		{
			get
			{
				return _realGrouping.DataElementOutput;
			}
			set
			{
				if (_realGrouping.DataElementOutput == value)
					return;
				_realGrouping.DataElementOutput = value;
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// Returns the model's own list, so adding or removing filters through it goes straight to
		/// the grouping without RaiseComponentChanged.
		/// </summary>
		public System.Collections.Generic.IList<Filter> Filters
		{
			get
			{
				return _realGrouping.Filters;
			}
		}

        public ExpressionInfoCollectionBindingList GroupExpressions
		{
			get
			{
			    // Built on first read and cached until Initialize; the list is tied to the owner
			    // current at creation.
			    return _groupExpressions ?? (_groupExpressions = new ExpressionInfoCollectionBindingList(_realGrouping.GroupExpressions, _owner));
			}
		}

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Label
		{
			get
			{
				return _realGrouping.Label;
			}
			set
			{
				if (_realGrouping.Label == value)
					return;
				_realGrouping.Label = value;
				RaiseComponentChanged();
			}
		}

		public string Name
		{
			get
			{
				return _realGrouping.Name;
			}
			set
			{
				if (_realGrouping.Name == value)
					return;
				_realGrouping.Name = value;
				RaiseComponentChanged();
			}
		}

		// The model keeps a group's page breaks as its PageBreak's location (StartAndEnd holds both).
		private bool BreaksAt(BreakLocation location)
		{
			var pageBreak = _realGrouping.PageBreak;
			return pageBreak != null && (pageBreak.BreakLocation == location || pageBreak.BreakLocation == BreakLocation.StartAndEnd);
		}

		/// <summary>
		/// Creates the PageBreak if missing, then maps the two flags: (true, false) gives Start,
		/// (false, true) gives End, both give StartAndEnd, and neither gives None while the
		/// PageBreak object stays in place.
		/// </summary>
		private void SetBreaks(bool atStart, bool atEnd)
		{
			if (_realGrouping.PageBreak == null)
				_realGrouping.PageBreak = new PageBreak();
			_realGrouping.PageBreak.BreakLocation = atStart
				? (atEnd ? BreakLocation.StartAndEnd : BreakLocation.Start)
				: (atEnd ? BreakLocation.End : BreakLocation.None);
		}

		public bool PageBreakAtStart
		{
			get
			{
				return BreaksAt(BreakLocation.Start);
			}
			set
			{
				if (BreaksAt(BreakLocation.Start) == value)
					return;
				// The end flag is read before writing so it is kept: from StartAndEnd, setting
				// this to false leaves End.
				SetBreaks(value, BreaksAt(BreakLocation.End));
				RaiseComponentChanged();
			}
		}

		public bool PageBreakAtEnd
		{
			get
			{
				return BreaksAt(BreakLocation.End);
			}
			set
			{
				if (BreaksAt(BreakLocation.End) == value)
					return;
				// Mirrors PageBreakAtStart: from StartAndEnd, setting this to false leaves Start.
				SetBreaks(BreaksAt(BreakLocation.Start), value);
				RaiseComponentChanged();
			}
		}

		public bool NewSection
		{
			get
			{
				return _realGrouping.NewSection;
			}
			set
			{
				if (_realGrouping.NewSection == value)
					return;
				_realGrouping.NewSection = value;
				RaiseComponentChanged();
			}
		}

		[TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Parent
		{
			get
			{
				return _realGrouping.Parent;
			}
			set
			{
				if (_realGrouping.Parent == value)
					return;
				_realGrouping.Parent = value;
				RaiseComponentChanged();
			}
		}

		#endregion

		#region Conversion operators


		/// <summary>
		/// Hands back the wrapped instance itself, so changes made through the result do not go
		/// through the wrapper's notification.
		/// </summary>
		public static implicit operator Grouping(GroupingWrapper grouping)
		{
			return grouping._realGrouping;
		}		

		#endregion

		public ISite Site { get { return null; } set {} }

		public void Dispose()
		{
		}
	}
}
