/*
 * Exposes a TablixMember's settings as browsable properties and builds designers for its grouping,
 * header, sorting and child members. Building child members creates a collection whose designers
 * are instances of this class, so the whole member tree gets designers in the constructor. Which
 * properties show depends on whether the member has a grouping: Group and SortExpressions show
 * only with one, and KeepWithGroup and RepeatOnNewPage show only without one. Value-change
 * handlers on Grouping and TablixHeader rebuild the matching designer, and a grouping change also
 * swaps those four properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxMemberDesigner : ItemDesignerBase<TablixMember>
    {
        /// <summary>
        /// Passed on to child members and group designers, and decides whether KeepTogether is
        /// browsable.
        /// </summary>
        private readonly bool _isRow;
        /// <summary>
        /// These four descriptors are kept so UpdateDynamicProperties can remove them by name
        /// before adding them again.
        /// </summary>
        private PropertyDescriptor _groupProperty;
        private PropertyDescriptor _sortExpressionsProperty;
        private PropertyDescriptor _keepWithGroupProperty;
        private PropertyDescriptor _repeatOnNewPageProperty;
        public TxMemberDesigner(TablixMember member, bool isRow)
            : base(member)
        {
            _isRow = isRow;
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            // The lambda reads Site only when it is called, so the children see whatever site this
            // designer holds at that time.
            ChildMembers = new TxMemberCollection(member.TablixMembers,
                new ItemSite(() => Site, member, nameof(ChildMembers)), isRow);
            // IsFpl is passed as a lambda, so the group designer reads its current value each time
            // instead of a snapshot.
            Group = member.Grouping != null ? new GroupDesigner(member.Grouping, isRow, () => IsFpl) : null;
            Header = member.TablixHeader != null ? new TxHeaderDesigner(member.TablixHeader) : null;

            SortExpressions = new SortingCollection(member.Sorting);

            // Must come after Group is assigned, because AddDynamicProperties chooses browsability
            // from Group.
            AddDynamicProperties();
            AddProperty(member, x => x.DataElementName,
                Categories.Data,
                new DisplayNameAttribute(CommonResources.PropertyDataElementName),
                new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription));

            AddProperty(member, x => x.DataElementOutput,
                Categories.Data,
                new DisplayNameAttribute(CommonResources.PropertyDataElementOutput),
                new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription));

            // Browsable only for row members; for column members it is still added but hidden.
            AddProperty(member, m => m.KeepTogether,
                Categories.Layout,
                isRow ? BrowsableAttribute.Yes : BrowsableAttribute.No,
                new DisplayNameAttribute(CommonResources.PropertyKeepTogether),
                new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription));

            // Assigns a new Visibility to the member when it has none, which changes the model
            // object, so the Hidden and ToggleItem descriptors below have an object to bind to.
            if (member.Visibility == null)
                member.Visibility = new Visibility();

            AddProperty(member.Visibility, x => x.Hidden,
                Categories.Appearance,
                new ExpressionBaseTypeAttribute(typeof(bool)),
                new DefaultValueAttribute(false),
                new DisplayNameAttribute(CommonResources.PropertyHidden),
                new DescriptionAttribute(CommonResources.MemberHiddenDescription));

            AddProperty(member.Visibility, x => x.ToggleItem,
                Categories.Appearance,
                new TypeConverterAttribute(typeof(ToggleItemConverter)),
                new DisplayNameAttribute(CommonResources.PropertyToggleItem),
                new DescriptionAttribute(CommonResources.MemberToggleItemDescription));


            // Added as hidden descriptors so they exist for code that looks properties up without
            // appearing in the grid.
            AddProperty(this, x => x.ChildMembers, BrowsableAttribute.No);
            AddProperty(this, x => x.Header, BrowsableAttribute.No);

            // Keeps the returned descriptor and subscribes to its value changes on this component,
            // so replacing Grouping triggers ComponentGroupingPropertyChanged.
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

        /// <summary>
        /// Reads the model's Grouping directly, not the Group designer.
        /// </summary>
        public bool IsDynamic => Component.Grouping != null;

        public bool IsStatic => !IsDynamic;

        /// <summary>
        /// For a grouping named G1, this yields "G1" when the member has a header and "(G1)" when
        /// it has none. Static members get one of two resource labels, depending on whether they
        /// have a header.
        /// </summary>
        public string Label
        {
            get
            {
                if (IsDynamic)
                {
                    if (Component.TablixHeader != null)
                        return Component.Grouping.Name;
                    return $"({Component.Grouping.Name})";
                }
                else
                {
                    if (Component.TablixHeader != null)
                        return CommonResources.StaticMemberLabel;
                    return CommonResources.LeafStaticMemberLabel;
                }
            }
        }

        /// <summary>
        /// Each visible property in the grouped case is hidden in the ungrouped case and the
        /// reverse, so only two of the four are browsable at a time.
        /// </summary>
        private void AddDynamicProperties()
        {
            var hasGroup = Group != null;
            _groupProperty = AddProperty(this, t=> t.Group,
                Categories.Data,
                hasGroup ? BrowsableAttribute.Yes : BrowsableAttribute.No);

            _sortExpressionsProperty = AddProperty(this, t => t.SortExpressions,
                Categories.Data,
                hasGroup ? BrowsableAttribute.Yes : BrowsableAttribute.No);

            _keepWithGroupProperty = AddProperty(Component, m => m.KeepWithGroup,
                Categories.Layout,
                hasGroup ? BrowsableAttribute.No : BrowsableAttribute.Yes,
                new DisplayNameAttribute(CommonResources.TablixMemberKeepWithGroup),
                new DescriptionAttribute(CommonResources.TablixMemberKeepWithGroupDescription));

            _repeatOnNewPageProperty = AddProperty(Component, m => m.RepeatOnNewPage,
                Categories.Layout,
                hasGroup ? BrowsableAttribute.No : BrowsableAttribute.Yes,
                new DisplayNameAttribute(CommonResources.PropertyRepeatOnNewPage),
                new DescriptionAttribute(CommonResources.TablixMemberRepeatOnNewPageDescription));
        }

        /// <summary>
        /// Removal and re-adding are needed because browsability is fixed when a property is added;
        /// the old descriptors would keep the previous state.
        /// </summary>
        private void UpdateDynamicProperties()
        {
            RemoveProperty(_groupProperty.Name);
            RemoveProperty(_sortExpressionsProperty.Name);
            RemoveProperty(_keepWithGroupProperty.Name);
            RemoveProperty(_repeatOnNewPageProperty.Name);
            
            AddDynamicProperties();
        }


        private void ComponentGroupingPropertyChanged(object sender, EventArgs e)
        {
            // Group must be rebuilt before UpdateDynamicProperties, which checks Group to choose
            // browsability.
            Group = Component.Grouping != null ? new GroupDesigner(Component.Grouping, _isRow, () => IsFpl) : null;
            UpdateDynamicProperties();
        }

        private void ComponentTablixHeaderPropertyChanged(object sender, EventArgs e)
        {
            // Only the Header designer is rebuilt; no properties depend on the header, so none are
            // swapped.
            Header = Component.TablixHeader != null ? new TxHeaderDesigner(Component.TablixHeader) : null;
        }
    }
}
