/*
 * Wraps a tablix model so it can be edited in the property grid. The constructor builds one
 * sub-designer each for the corner, the column and row hierarchies and the body. It also wraps the
 * filter, sorting and dataset-parameter lists in collection objects. Then it attaches a style
 * designer limited to a fixed list of style keys. After that it publishes chosen tablix properties
 * under categories, with converters, editors, default values and layout-specific marker
 * attributes. FixedSize is not stored on the model; it reads and writes the owning TablixDesigner,
 * which must be non-null.
 */
using ComponentModel = System.ComponentModel;
using System.Linq.Expressions;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	// ReSharper disable once InconsistentNaming
	internal sealed class TxDesigner : ItemDesignerBase<PageReportModel.Tablix>
	{
		public TxDesigner(PageReportModel.Tablix tablix, TablixDesigner designer)
			: base(tablix)
		{
			// Every sub-designer below reads a member of the tablix, so a null argument is
			// rejected here.
			if (tablix == null)
				throw new ArgumentNullException("tablix");
			// Kept for FixedSize, which forwards every get and set to this designer.
			_designer = designer ?? throw new ArgumentNullException("designer");

			Site = tablix.Site;
			Corner = new TxCornerDesigner(tablix.TablixCorner);
			// The second argument tells the member collection which axis it serves: false for
			// columns here, true for rows on the next line.
			ColumnHierarchy = new TxHierarchyDesigner(tablix.TablixColumnHierarchy, false);
			RowHierarchy = new TxHierarchyDesigner(tablix.TablixRowHierarchy, true);
			Body = new TxBodyDesigner(tablix.TablixBody);
			Filters = new FilterCollection(tablix.Filters);
			SortExpressions = new SortingCollection(tablix.Sorting);
			DataSetParameters = new DatasetParameterCollection(tablix.DataSetParameters);
			// The same array feeds both the StyleDesigner and RegisterStyles. A style key added
			// here is therefore both built and registered, and a key left out is neither.
			var styles = new[]
			{
				Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth, Styles.Font, Styles.Padding,
				Styles.Format, Styles.TextDecoration, Styles.TextAlign, Styles.VerticalAlign, Styles.Color, Styles.Direction, Styles.WritingMode, Styles.Language, Styles.UnicodeBiDi, Styles.Calendar, Styles.NumeralLanguage, Styles.NumeralVariant,
				Styles.StyleName
			};
			Style = new StyleDesigner(tablix.Style, tablix, styles);
			Style.SetRdl2008();
			RegisterStyles(this, Style, styles);

			// Properties passed with the tablix as owner are read from and written to the model.
			// Properties passed with this as owner go through the wrapper objects built above.
			AddProperty(tablix, x => x.DataSetName, Categories.Data, Attributes.Get<TypeConverterAttribute>(typeof(DataSetNameConverter)));
			AddProperty(tablix, x => x.NoRows, Categories.Data, Attributes.Get<TypeConverterAttribute>(typeof(StringExpressionInfoConverter)));
			AddProperty(this, x => x.Filters, Categories.Data);
			AddProperty(this, x => x.SortExpressions, Categories.Data, new EditorAttribute(typeof(SortExpressionsCollectionEditor), typeof(UITypeEditor)));

			// DefaultValueAttribute lets the property grid tell a changed value from the default
			// and offer a reset. The defaults come from DesignerDefaults, not from the model.
			AddProperty(tablix, x => x.LayoutDirection, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.LayoutDirection));
			AddProperty(tablix, x => x.RepeatColumnHeaders, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatColumnHeaders));
			AddProperty(tablix, x => x.RepeatRowHeaders, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatRowHeaders));
			AddProperty(tablix, x => x.GroupsBeforeRowHeaders, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.GroupsBeforeRowHeaders));
			AddProperty(tablix, x => x.KeepTogether, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.KeepTogether));
			AddProperty(tablix, x => x.PageBreakAtStart, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.PageBreakAtStart));
			AddProperty(tablix, x => x.PageBreakAtEnd, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.PageBreakAtEnd));
			// OverflowName, FixedSize and RepeatToFill carry FplOnlyAttribute; FrozenRows and
			// FrozenColumns carry CplOnlyAttribute.
			AddProperty(tablix, x => x.OverflowName, Categories.Data, Attributes.Get<Type, TypeConverterAttribute>(typeof(OverflowNameConverter)), new FplOnlyAttribute());
			AddProperty(tablix, x => x.NewSection, Categories.Data);
			// Owned by this designer rather than the tablix, because the value lives in the
			// TablixDesigner passed to the constructor.
			AddProperty(this, x => x.FixedSize, Categories.Layout, Attributes.Get<TypeConverterAttribute>(typeof(SizeRootConverter)), new FplOnlyAttribute());
			AddProperty(tablix, x => x.FrozenRows, Categories.Appearance, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.FrozenRows), new CplOnlyAttribute());
			AddProperty(tablix, x => x.FrozenColumns, Categories.Appearance, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.FrozenColumns), new CplOnlyAttribute());
			AddProperty(this, x => x.DataSetParameters, Categories.Data);
			AddProperty(tablix, x => x.RepeatToFill, Categories.Layout, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatToFill), new FplOnlyAttribute(), new DescriptionAttribute(Design.Resources.CommonResources.PropertyRepeatToFillTablixDescription));
			// The four structural designers are registered as properties but marked not browsable.
			// They stay reachable through the descriptor set without appearing in the grid.
			AddProperty(this, x => x.Corner, BrowsableAttribute.No);
			AddProperty(this, x => x.ColumnHierarchy, BrowsableAttribute.No);
			AddProperty(this, x => x.RowHierarchy, BrowsableAttribute.No);
			AddProperty(this, x => x.Body, BrowsableAttribute.No);
			AddProperty(tablix, x => x.PageName, Categories.Misc, Attributes.Get<TypeConverterAttribute>(typeof(StringExpressionInfoConverter)));
		}

		public override bool SkipComponentChanged => true;

		public TxCornerDesigner Corner { get; private set; }
		public TxHierarchyDesigner ColumnHierarchy { get; private set; }
		public TxHierarchyDesigner RowHierarchy { get; private set; }
		public TxBodyDesigner Body { get; private set; }
		public FilterCollection Filters { get; private set; }
		public SortingCollection SortExpressions { get; private set; }
		public DatasetParameterCollection DataSetParameters { get; private set; }

		public StyleDesigner Style { get; private set; }

		/// <summary>
		/// Nothing is cached here; each read returns the current value of the owning designer.
		/// </summary>
		public DesignSize FixedSize
		{
			get => _designer.FixedSize;
			set => _designer.FixedSize = value;
		}

		private readonly TablixDesigner _designer;
	}
}
