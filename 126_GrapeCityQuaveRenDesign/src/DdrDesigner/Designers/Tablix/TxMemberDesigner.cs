/*
 * Wraps a tablix row or column member in a designer that exposes its settings as property-grid
 * descriptors. The constructor builds child designers for nested members, grouping, header and
 * sorting, then registers descriptors on the member, its visibility and this designer. Whether the
 * member has a grouping decides which layout and data properties are browsable. Change handlers on
 * Grouping and TablixHeader rebuild the matching child designers, and a grouping change also
 * re-registers the grouping-dependent descriptors.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using TablixMember = GrapeCity.QuaveRen.PageReportModel.TablixMember;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxMemberDesigner : ItemDesignerBase<TablixMember>
	{
		private readonly bool _isRow;

		public TxMemberDesigner(TablixMember member, bool isRow)
			: base(member)
		{
			_isRow = isRow;
			if (member == null)
				throw new ArgumentNullException(nameof(member));

			// The site is given as a lambda, so child members read this designer's Site when they
			// need it rather than at construction.
			ChildMembers = new TxMemberCollection(member.TablixMembers, new ItemSite(() => Site, member, nameof(ChildMembers)), isRow);
			// IsFpl is passed as a lambda, so the group designer reads its current value each
			// time.
			Group = member.Grouping != null ? new GroupDesigner(member.Grouping, isRow, () => IsFpl) : null;
			Header = member.TablixHeader != null ? new TxHeaderDesigner(member.TablixHeader) : null;
			SortExpressions = new SortingCollection(member.Sorting);
			// Must follow the Group assignment, because AddDynamicProperties reads Group to decide
			// browsability.
			AddDynamicProperties();
			AddProperty(member, x => x.DataElementName,
				Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyDataElementName),
				new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription)
			);
			AddProperty(member, x => x.DataElementOutput,
				Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyDataElementOutput),
				new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription)
			);
			// Shown in the grid only for row members.
			AddProperty(member, m => m.KeepTogether,
				Categories.Layout,
				isRow ? BrowsableAttribute.Yes : BrowsableAttribute.No,
				new DisplayNameAttribute(CommonResources.PropertyKeepTogether),
				new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription)
			);
			// Creates Visibility on the model when absent, so the Hidden and ToggleItem
			// descriptors below have an object to bind to.
			if (member.Visibility == null)
				member.Visibility = new Visibility();
			AddProperty(member.Visibility, x => x.Hidden,
				Categories.Appearance,
				new ExpressionBaseTypeAttribute(typeof(bool)),
				new DefaultValueAttribute(false),
				new DisplayNameAttribute(CommonResources.PropertyHidden),
				new DescriptionAttribute(CommonResources.MemberHiddenDescription)
			);
			AddProperty(member.Visibility, x => x.ToggleItem,
				Categories.Appearance,
				new TypeConverterAttribute(typeof(ToggleItemConverter)),
				new DisplayNameAttribute(CommonResources.PropertyToggleItem),
				new DescriptionAttribute(CommonResources.MemberToggleItemDescription)
			);
			// Registered but hidden, so these child designers stay reachable without showing in
			// the grid.
			AddProperty(this, x => x.ChildMembers, BrowsableAttribute.No);
			AddProperty(this, x => x.Header, BrowsableAttribute.No);

			// Kept in properties so the change handlers attached next stay tied to these
			// descriptors.
			ComponentGroupingProperty = AddProperty(Component, x => x.Grouping, BrowsableAttribute.No);
			ComponentGroupingProperty.AddValueChanged(Component, ComponentGroupingPropertyChanged);
			ComponentTablixHeaderProperty = AddProperty(Component, x => x.TablixHeader, BrowsableAttribute.No);
			ComponentTablixHeaderProperty.AddValueChanged(Component, ComponentTablixHeaderPropertyChanged);
		}

		public override bool SkipComponentChanged => true;

		public TxMemberCollection ChildMembers { get; private set; }

		public GroupDesigner Group { get; private set; }

		public TxHeaderDesigner Header { get; private set; }

		public SortingCollection SortExpressions { get; private set; }

		public PropertyDescriptor ComponentGroupingProperty { get; private set; }

		public PropertyDescriptor ComponentTablixHeaderProperty { get; private set; }

		public bool IsDynamic => Component.Grouping != null;

		public bool IsStatic => !IsDynamic;

		/// <summary>
		/// A grouped member with a header shows the group name, and without a header shows it in
		/// parentheses, for example "(G1)". A member without grouping uses the static label if it
		/// has a header, else the leaf static label.
		/// </summary>
		public string Label =>
			IsDynamic ?
				Component.TablixHeader != null ? Component.Grouping.Name : $"({Component.Grouping.Name})" :
				Component.TablixHeader != null ? CommonResources.StaticMemberLabel : CommonResources.LeafStaticMemberLabel;

		#region Dynamic properties

		/// <summary>
		/// Stored so UpdateDynamicProperties can remove these descriptors by name before re-adding
		/// them.
		/// </summary>
		private PropertyDescriptor _groupProperty;
		private PropertyDescriptor _sortExpressionsProperty;
		private PropertyDescriptor _keepWithGroupProperty;
		private PropertyDescriptor _repeatOnNewPageProperty;

		/// <summary>
		/// Group and SortExpressions are browsable only for grouped members, and KeepWithGroup and
		/// RepeatOnNewPage only for members without grouping, so each state shows exactly one of
		/// the two pairs.
		/// </summary>
		private void AddDynamicProperties()
		{
			bool isDynamic = Group != null;

			_groupProperty = AddProperty(this, t => t.Group,
				Categories.Data,
				isDynamic ? BrowsableAttribute.Yes : BrowsableAttribute.No
			);

			_sortExpressionsProperty = AddProperty(this, t => t.SortExpressions,
				Categories.Data,
				isDynamic ? BrowsableAttribute.Yes : BrowsableAttribute.No
			);

			_keepWithGroupProperty = AddProperty(Component, m => m.KeepWithGroup,
				Categories.Layout,
				isDynamic ? BrowsableAttribute.No : BrowsableAttribute.Yes,
				new DisplayNameAttribute(CommonResources.TablixMemberKeepWithGroup),
				new DescriptionAttribute(CommonResources.TablixMemberKeepWithGroupDescription)
			);

			_repeatOnNewPageProperty = AddProperty(Component, m => m.RepeatOnNewPage,
				Categories.Layout,
				isDynamic ? BrowsableAttribute.No : BrowsableAttribute.Yes,
				new DisplayNameAttribute(CommonResources.PropertyRepeatOnNewPage),
				new DescriptionAttribute(CommonResources.TablixMemberRepeatOnNewPageDescription)
			);
		}

		/// <summary>
		/// Browsability is fixed when a descriptor is added, so the descriptors are removed and
		/// re-added to match the current grouping state.
		/// </summary>
		private void UpdateDynamicProperties()
		{
			RemoveProperty(_groupProperty.Name);
			RemoveProperty(_sortExpressionsProperty.Name);
			RemoveProperty(_keepWithGroupProperty.Name);
			RemoveProperty(_repeatOnNewPageProperty.Name);

			AddDynamicProperties();
		}
		#endregion
		private void ComponentGroupingPropertyChanged(object sender, EventArgs e)
		{
			// Group is rebuilt first because UpdateDynamicProperties reads it to choose
			// browsability.
			Group = Component.Grouping != null ? new GroupDesigner(Component.Grouping, _isRow, () => IsFpl) : null;
			UpdateDynamicProperties();
		}

		private void ComponentTablixHeaderPropertyChanged(object sender, EventArgs e)
		{
			// Only the header designer is replaced, since no registered browsability depends on
			// the header.
			Header = Component.TablixHeader != null ? new TxHeaderDesigner(Component.TablixHeader) : null;
		}
	}
}
