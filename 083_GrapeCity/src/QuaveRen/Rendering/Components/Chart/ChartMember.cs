using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Conversion;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tablix;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.Rendering.Data;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using SortOrder = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.SortOrder;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a Chart major or minor member in rendering to PageItems model.
    /// </summary>
	internal sealed class ChartMember : Group, IChartMember
	{
		#region Initialization

		/// <summary>
	    /// Creates a new instance of <see cref="ChartMember"/> with the specified parameters.
	    /// </summary>
	    /// <param name="owner">Chart</param>
        /// <param name="definition">Chart member definition</param>        
		/// <param name="dataMember">Data member</param>
	    /// <param name="parent">Parent chart member</param>
	    /// <param name="makeChildren">Creates children members</param>
		public ChartMember(Chart owner, ReportsCore.DataBuilder.ChartMember definition, TablixDataMember dataMember, IChartMember parent, Func<IChartMember, IEnumerable<IChartMember>> makeChildren)
            : base(definition.GroupName)
		{
			Chart = owner;
            Definition = definition;
			DataMember = dataMember;
			Parent = parent;
			// Children are built last, after the owner, definition, data member and parent are
			// set, because the factory receives this instance and may read them.
			Children = makeChildren(this).ToItemCollection();
		}
		#endregion

		#region Properties and Methods

        // The Chart that contains the chart member.
        public Chart Chart
        {
            get;
            private set;
        }

        // Chart member definition
        public ReportsCore.DataBuilder.ChartMember Definition
        {
            get;
            private set;
        }

        // Chart member data
		public TablixDataMember DataMember
		{
			get;
			private set;
		}

		private Chart Owner
		{
			get { return Chart; }
		}

		#region Overrides

        // The name of the data element in PageItems model.
        private string DefaultDataElementName
        {
            // Fallback element name used when a member has no grouping and its label is empty.
            get => Definition.IsCategory ? "Category0" : "Series0";
        }

        // Gets the label expression value for the chart member.
        public override object LabelValue
        {
            // Evaluated on every read, so the label and data element name follow the current data
            // member's scope.
            get { return DataMember.Evaluate(Definition.Label); }
        }
		#endregion

        // Children members of the chart member
        public IItemCollection<IChartMember> Children
		{
			get;
			private set;
		}

        // Checks if the chart memberis the inner most member
  		public bool IsInnerMostMember
		{
			get { return Children.Count == 0; }
		}

  		public bool IsStatic
		{
			get { return Definition.IsStatic; }
		}

        // The grouping of the chart member
        private Grouping Grouping
        {
            get { return Definition.Grouping; }
        }

        #region Overrides

        public override DataElementOutput DataElementOutput
        {
            get
            {
                // With no grouping the output is Auto; otherwise the RDL setting is converted
                // using the owning chart's definition.
                if (Grouping == null)
                    return DataElementOutput.Auto;
                else
                    return RenderTools.ConvertRdlDataElementOutput(Grouping.DataElementOutput, Owner.Definition);
            }
        }

		// The name of the data element.
        public override string DataElementName
        {
            get
            {
                if (Grouping != null)
                {
                    // An empty DataElementName falls back to the grouping name.
                    return String.IsNullOrEmpty(Grouping.DataElementName) ? Grouping.Name : Grouping.DataElementName;
                }

                // The label is converted with the invariant culture so the element name does not
                // depend on the report culture.
                var valueString = Convert.ToString(LabelValue, CultureInfo.InvariantCulture);
                return string.IsNullOrEmpty(valueString) ? DefaultDataElementName : valueString;
            }
        }
        #endregion

		// the index of the data member of groupings for static members
        public int MemberDataPointIndex => Definition.StaticIndex;

        // The parent of the chart member.
        public IChartMember Parent
		{
			get;
			private set;
		}

		// The label of the chart member.
        public override string Label
        {
            get { return CoreUtil.FormatString(LabelValue, Owner); }
        }

		// The value of the label expression for the chart member.
         public new object MemberLabel
        {
            get { return LabelValue; }
        }

        // The sort order of the chart member.
		public SortOrder SortOrder
		{
			get
		    {
		        // Static members never report a sort order; dynamic ones use only the first sort
		        // expression, and any direction other than Ascending maps to Descending.
		        if (!IsStatic && Definition.Sorting != null && Definition.Sorting.Count > 0)
		        {
		            var sortDirection = Definition.Sorting[0].Direction;
		            return sortDirection == SortByDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
		        }
                
		        return SortOrder.None;
		    }
		}

		public override CustomPropertyCollection CustomProperties
		{
			get
			{
                DiagContext.Render.TraceWarning("Not Implemented!");
				return null;
			}
		}

		/// <summary>
		/// Always false; this hides the base member, so callers going through the base type may see
		/// a different value.
		/// </summary>
		public new bool Hidden { get => false; }

        public bool IsToggleChild { get => false; }
        public ITextBox ToggleParent => null;
        #endregion
	}
}
