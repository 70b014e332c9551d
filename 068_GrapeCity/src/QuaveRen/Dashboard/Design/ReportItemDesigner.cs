/*
 * Provides design-time support for dashboard custom report items in a Windows Forms designer. It
 * defines a compound Range property with lower and upper bound expressions and a backdrop fill, a
 * target device that reports no features, an abstract designer base and a helper that suspends
 * control layout. ReportItemDesignerBase paints a white box with a silver border and hands the
 * icon to DrawGlyph. It merges its own property descriptors into the property grid and turns
 * design-time line, fill and text styles into concrete styles by evaluating their expressions
 * through a site-provided evaluator, falling back to defaults. Its nested ReportItemBaseUI listens
 * for selection changes, adds its adorner when the component becomes the logical selection,
 * removes it when the component is deselected, and lazily creates drawing resources that Dispose
 * releases.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Expressions;


using GrapeCity.Enterprise.Data.Expressions;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Behavior = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
    /// <summary>
    /// Represents size properties UI type for an SparkLine's Range component in the Designer.
    /// </summary>
    [TypeConverter(typeof(RangeConverter))]
    internal sealed class SparklineRange : CompoundType
    {
        /// <summary>
        /// Default backdrop text built by InitDefaultValues, either two or three comma-separated
        /// parts; the constructor passes it to the DesignFillStyle behind the Backdrop property.
        /// </summary>
        private string _defaultBackdrop;

        /// <summary>
        /// These names are the keys the LowerValue, UpperValue and Backdrop getters use to look up
        /// descriptors in CustomProperties, so they must match the names given to Create in the
        /// constructor.
        /// </summary>
        public static readonly string MinValuePropertyName = "LowerBound";
        public static readonly string MaxValuePropertyName = "UpperBound";
        public static readonly string BackdropPropertyName = "Backdrop";

        public SparklineRange(PageReportModel.CustomReportItem reportItem, string substitution, string defaultValue)
            : base(reportItem, defaultValue)
        {
            // Each bound is registered under its public name and paired with a name that
            // CombinePropertyName builds from the substitution and "Min" or "Max". It defaults to
            // the expression made from an empty string, is edited with the expression editor and
            // is converted by VariantExpressionInfoConverter.
            CustomProperties.Add(CustomProperty.Create(MinValuePropertyName,
                Dashboard.Tools.Utils.CombinePropertyName(substitution, "Min"),
                typeof(ExpressionInfo), new Attribute[]
                {
                    new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                    new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionInfoUITypeEditor),
                        typeof(UITypeEditor)),
                    new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))
                }));
            CustomProperties.Add(CustomProperty.Create(MaxValuePropertyName,
                Dashboard.Tools.Utils.CombinePropertyName(substitution, "Max"),
                typeof(ExpressionInfo), new Attribute[]
                {
                    new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                    new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionInfoUITypeEditor),
                        typeof(UITypeEditor)),
                    new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))
                }));
            // The backdrop is a nested compound property whose defaults come from
            // _defaultBackdrop, so it sees whatever value that field holds when this line runs.
            CustomProperties.Add(CompoundProperty.Create(BackdropPropertyName,
                new DesignFillStyle(CustomReportItem, substitution,_defaultBackdrop), new Attribute[0]));
        }

        /// <summary>
        /// Fills the backdrop defaults from up to three supplied values. Any position that is not
        /// supplied keeps the built-in default of "None", "Gray" or "White", and extra entries are
        /// ignored.
        /// </summary>
        protected override void InitDefaultValues(string[] defaultValues)
        {
            var values = new[] {"None",  "Gray", "White"};

            // The loop stops at the shorter of the two arrays. For example, {"Solid", " Red "}
            // yields values {"Solid", "Red", "White"} after trimming.
            for (var i = 0; i < values.Length && i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i].Trim();
            }

            // When the first part is "None", the third part is dropped. {"None"} gives "None,
            // Gray", while {"Solid", "Red"} gives "Solid, Red, White". The comparison is exact and
            // case-sensitive.
            _defaultBackdrop = values[0] == "None" ? $"{values[0]}, {values[1]}" : $"{values[0]}, {values[1]}, {values[2]}";

        }

        /// <summary>
        /// Gets the lower bound of the Range.
        /// </summary>
        public ExpressionInfo LowerValue
        {
            // Values are not stored here: each getter reads the descriptor's current value from
            // CustomReportItem and casts it to the descriptor's declared type.
            get { return (ExpressionInfo)CustomProperties[MinValuePropertyName].GetValue(CustomReportItem); }
        }

        /// <summary>
        /// Gets the upper bound of the Range.
        /// </summary>
        public ExpressionInfo UpperValue
        {
            get { return (ExpressionInfo)CustomProperties[MaxValuePropertyName].GetValue(CustomReportItem); }
        }


        /// <summary>
        /// Gets the backdrop fill style of the Range.
        /// </summary>
        public DesignFillStyle Backdrop
        {
            get { return (DesignFillStyle)CustomProperties[BackdropPropertyName].GetValue(CustomReportItem); }
        }

        /// <summary>
        /// Shows a Range in the property grid as a single line that joins the text of each set
        /// sub-property, skipping empty bound expressions.
        /// </summary>
        internal class RangeConverter : CompoundTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                Type destinationType)
            {
                // Only conversion to string is customised; every other destination type goes to
                // the base converter.
                if (destinationType == typeof (string))
                {
                    if (culture == null)
                    {
                        // With no culture supplied, the current UI culture provides the list
                        // separator, so the joined text follows the user's locale.
                        culture = CultureInfo.CurrentUICulture;
                    }
                    // Under en-US the list separator is a comma, so the parts are joined with ",
                    // ".
                    var separator = culture.TextInfo.ListSeparator + " ";
                    var sb = new StringBuilder();
                    // Parts appear in the order GetProperties returns the descriptors. Null values
                    // are skipped entirely.
                    var properties = GetProperties(context, value);
                    for (var i = 0; i < properties.Count; i++)
                    {
                        var local = properties[i].GetValue(value);
                        if (local != null)
                        {
                            var expression = local as ExpressionInfo;
                            // An expression equal to the static empty expression adds nothing. For
                            // example, with LowerBound left empty, only the UpperBound and
                            // Backdrop texts appear.
                            if (expression != null && ReportItemDesignerBase.IsEmptyExpression(expression))
                            {
                                continue;
                            }

                            // The separator goes only between parts, so no text starts or ends
                            // with one.
                            if (sb.Length > 0)
                            {
                                sb.Append(separator);
                            }

                            // Each part is formatted by that sub-property's own converter with the
                            // same context and culture.
                            sb.Append(properties[i].Converter.ConvertToString(context, culture, local));
                        }
                    }
                    return sb.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    /// <summary>
    /// Target device that supports no features.
    /// </summary>
    internal sealed class TargetDevice : ITargetDevice
    {
        #region ITargetDevice Members

        /// <summary>
        /// Gets the <see cref="DeviceCapabilities"/> object for a particular feature.
        /// </summary>
        /// <param name="feature">The name of a suported feature.</param>
        /// <returns>
        /// A DeviceCapabilities object for a particular feature.
        /// </returns>
        public DeviceCapabilities this[Features feature]
        {
            //Always return false for support
            get { return new DeviceCapabilities(false, null); }
        }
        #endregion
    }

    /// <summary>
    /// Represents base class for Indicator.Designer and Gauge.Designer UI level implementation.
    /// </summary>
    public abstract class ReportItemDesignerBase : GrapeCity.QuaveRen.Design.DdrDesigner.Designers.CustomReportItemDesigner
    {        
        /// <summary>
        /// Holds the descriptors that derived designers register in AddCustomProperties.
        /// PostFilterProperties copies them into the property grid's dictionary.
        /// </summary>
        private readonly CustomPropertyCollection _properties;
        /// <summary>
        /// Resolved lazily by the ComponentChangeService getter and cached once it is found.
        /// </summary>
        private IComponentChangeService _componentChangeService;

        internal const string DocumentMapLabelPropertyName = "Label";
        internal const string BookmarkIDPropertyName = "Bookmark";
        internal const string NamePropertyName = "Name";
        internal const string TooltipPropertyName = "ToolTip";
        internal const string DataElementNamePropertyName = "DataElementName";
        internal const string DataElementOutputPropertyName = "DataElementOutput";

        protected ReportItemDesignerBase() : base()
        {           
            _properties = new CustomPropertyCollection();
        }

        /// <summary>
        /// Reference value for IsEmptyExpression, built from a null string. Any expression that
        /// Equals it counts as empty.
        /// </summary>
        static readonly ExpressionInfo EmptyExpression = ExpressionInfo.FromString(null);

        #region UI handlers

        /// <summary>
        /// Represents base class for Sparkline UI Controls such as DesignerActionList and SelectionAdorner.
        /// </summary>
        internal abstract class ReportItemBaseUI : IDisposable
        {
            /// <summary>
            /// The designer whose behavior service hosts the adorner. The constructor guarantees it
            /// is non-null and has a behavior service.
            /// </summary>
            private readonly ReportItemDesignerBase _designer;
            private readonly Behavior.Adorner _adorner;
            /// <summary>
            /// Cached by the NotificationService getter after the first successful lookup through
            /// the component's site.
            /// </summary>
            private CoreNotificationService notificationService;
            
            /// <summary>
            /// ActiveReport points per inch (DPI) dependent on design time page inch factor.
            /// </summary>
            private const int DPI = 96;
            /// <summary>
            /// Static, so the first computed height is shared by every instance of every derived UI
            /// class.
            /// </summary>
            private static int adornerHeight;
            /// <summary>
            /// One pixel of padding is added on each side of a measured item text, so each width
            /// grows by 2.
            /// </summary>
            internal static readonly Size ItemTextPadding = new Size(1, 1);

            internal const int FieldItemsHorzSpace = 1;
            internal const int FieldItemsVertSpace = 1;
            internal const int FieldItemsHorzPadding = 2;
            internal const int FieldItemsVertPadding = 2;
            /// <summary>
            /// The border pen is 4 pixels wide, and DataAdornerHeight adds this value twice, once
            /// for each edge.
            /// </summary>
            internal const int AdornerBorderWidth = 4;
            internal const int DataAdornerWidth = 96;

            #region Fields for resources.

            private Brush backgroundBrush;
            private Brush foregroundBrush;
            private Brush textBrush;
            private Brush itemTextBrush;
            private Font font;
            private Pen borderPen;
            private Pen selectedAdornerPen;
            private StringFormat textFormat;
            private StringFormat horizonatlTextFormat;

            private bool isDisposed;

            #endregion

            /// <summary>
            /// Throws if the designer or its behavior service is missing, because adorner
            /// management and painting depend on the behavior service for the whole lifetime of
            /// this object.
            /// </summary>
            protected ReportItemBaseUI(ReportItemDesignerBase designer)
            {
                if (designer == null)
                {
                    throw new ArgumentNullException("designer");
                }

                if (designer.BehaviorService == null)
                {
                    throw new ArgumentException("Behavior service is underfined for the designer", "designer");
                }

                _designer = designer;
                _adorner = new Behavior.Adorner(designer.BehaviorService);
          
                // Subscribes to selection changes right away. If no notification service is
                // available yet, nothing is attached and the adorner is never toggled
                // automatically.
                AttachEvents();
            }

            protected ReportItemDesignerBase Designer
            {
                get { return _designer; }
            }

            public abstract Behavior.Glyph ControlGlyph { get; }

            /// <summary>
            /// Gets the <see cref="Behavior.Adorner"/> instance.
            /// </summary>
            public Behavior.Adorner Adorner
            {
                get { return _adorner; }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="Adorner"/>s are visible, i.e. added to the <see cref="BehaviorService" />.
            /// </summary>
            public bool AreAdornersVisible
            {
                // True only while this adorner is in the behavior service's adorner collection.
                get { return _designer.BehaviorService.Adorners.Contains(Adorner); }
            }

            /// <summary>
            /// Added <see cref="Behavior.Adorner"/>s to the <see cref="BehaviorService" />.
            /// </summary>
            public void AddDataAdorner()
            {
                // Adding twice is a no-op, so repeated selection events never insert duplicates.
                if (_designer.BehaviorService.Adorners.Contains(Adorner))
                {
                    return;
                }

                //inserts on the top
                _designer.BehaviorService.Adorners.Insert(0, Adorner);
                // Repaints the item and glyph area so the new adorner appears immediately.
                InvalidateChart();
            }

            /// <summary>
            /// Removed <see cref="Behavior.Adorner"/>s from the <see cref="BehaviorService" />.
            /// </summary>
            public void RemoveDataAdorner()
            {
                if (!_designer.BehaviorService.Adorners.Contains(Adorner))
                {
                    return;
                }

                // Derived classes get a chance to react while the adorner is still attached,
                // before it is removed and the area repainted.
                OnRemoveDataAdorner();

                _designer.BehaviorService.Adorners.Remove(Adorner);
                InvalidateChart();
            }

            protected abstract void OnRemoveDataAdorner();

            public void InvalidateChart()
            {
                // The control glyph's bounds are grown by twice the selection frame size on each
                // axis. Each adorner glyph is grown by one frame size and merged in, so frames and
                // handles are repainted too.
                Rectangle bounds = ControlGlyph.Bounds;
                bounds.Inflate(Behavior.ControlBodyGlyph.SelectionFrameSize.Width * 2,
                    Behavior.ControlBodyGlyph.SelectionFrameSize.Height * 2);
                // The region collects every rectangle into a single invalidation call.
                Region region = new Region(bounds);
                foreach (Behavior.Glyph glyph in _adorner.Glyphs)
                {
                    bounds = glyph.Bounds;
                    bounds.Inflate(Behavior.ControlBodyGlyph.SelectionFrameSize);
                    region.Union(bounds);
                }

                _designer.BehaviorService.Invalidate(region);
            }

            private CoreNotificationService NotificationService
            {
                get
                {
                    // The service is looked up only while nothing is cached. A failed lookup
                    // returns null and is tried again on the next access.
                    if (notificationService == null)
                    {
                        if (_designer == null || _designer.Component == null)
                        {
                            return null;
                        }

                        notificationService =
                            _designer.Component.Site.GetService(typeof(CoreNotificationService)) as
                            CoreNotificationService;
                    }

                    return notificationService;
                }
            }

            private void AttachEvents()
            {
                if (NotificationService != null)
                {
                    NotificationService.SelectionChanged += SelectionChangedCallback;
                }
            }

            private void DetachEvents()
            {
                if (NotificationService != null)
                {
                    NotificationService.SelectionChanged -= SelectionChangedCallback;
                }
            }

            private bool GetSelectionStatus(out bool isLogicalSelection)
            {
                // Reports whether the component is selected at all, and through the out parameter
                // whether it is the logical selection. Without the selection service it traces a
                // warning and reports false for both.
                ICoreSelectionTrackService selectionService = _designer.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;

                isLogicalSelection = false;

                if (selectionService == null)
                {
                    Trace.TraceWarning("Selection service is unavailable");
                    return false;
                }

                // Reference comparison against the designer's own component.
                isLogicalSelection = (selectionService.LogicalSelection == _designer.Component);

                return selectionService.GetComponentSelected(_designer.Component);
            }

            /// <summary>
            /// Deselection removes the adorner. Becoming the logical selection adds it. A component
            /// that is selected but not the logical selection keeps its current adorner state.
            /// </summary>
            private void SelectionChangedCallback(object sender, EventArgs e)
            {
                bool isLogicalSelection;
                if (!GetSelectionStatus(out isLogicalSelection))
                {
                    RemoveDataAdorner();
                    return;
                }

                if (isLogicalSelection)
                {
                    AddDataAdorner();
                }
            }

            internal int DataAdornerHeight
            {
                get
                {
                    if (adornerHeight == 0)
                    {
                        // Computed as one and a half font heights plus both border widths. For a
                        // font height of 16, that is 24 + 4 + 4 = 32 pixels. Integer division
                        // truncates odd results.
                        adornerHeight = (3*AdornerFont.Height/2) + AdornerBorderWidth + AdornerBorderWidth;
                    }
                    return adornerHeight;

                }
            }

            protected Brush AdornerBackgroundBrush
            {
                get 
                {
                    // Each brush, pen, font and format below is created on first use, kept in its
                    // field and released in Dispose.
                    return backgroundBrush ?? (backgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window)));
                }
            }

            protected Brush AdornerForegroundBrush
            {
                get
                {
                    return foregroundBrush ??
                           (foregroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Control)));
                }
            }

            protected Brush AdornerTextBrush
            {
                get
                {
                    return textBrush ?? (textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlDarkDark)));
                }
            }

            protected Brush AdornerItemTextBrush
            {
                get
                {
                    return itemTextBrush ?? (itemTextBrush = new SolidBrush(Color.FromKnownColor(KnownColor.WindowText)));
                }
            }

            protected Font AdornerFont
            {
                get
                {
                    return font ?? (font = new Font("Tahoma", 10.0f));
                }
            }

            protected Pen AdornerBorderPen
            {
                get
                {
                    // The border pen is built from the foreground brush, so reading it also
                    // creates that brush if needed.
                    return borderPen ?? (borderPen = new Pen(AdornerForegroundBrush, AdornerBorderWidth));
                }
            }

            protected Pen SelectedAdornerPen
            {
                get
                {
                    // Integer division gives a width of 2 pixels, half the border width.
                    return selectedAdornerPen ?? 
                        (selectedAdornerPen = new Pen(Brushes.DarkBlue, AdornerBorderWidth / 2));
                }
            }

            protected StringFormat TextFormat
            {
                get
                {
                    if (textFormat == null)
                    {
                        // A clone is taken so that changing trimming and alignment affects only
                        // this instance, which Dispose later releases.
                        textFormat = (StringFormat)StringFormat.GenericDefault.Clone();
                        textFormat.Trimming = StringTrimming.EllipsisCharacter; //add dots ('...') when the text is trunked
                        textFormat.LineAlignment = StringAlignment.Center;
                        textFormat.Alignment = StringAlignment.Center;
                    }

                    return textFormat;
                }
            }

            protected StringFormat HorizontalTextFormat
            {
                get
                {
                    if (horizonatlTextFormat == null)
                    {
                        horizonatlTextFormat = (StringFormat)StringFormat.GenericDefault.Clone();
                        horizonatlTextFormat.Trimming = StringTrimming.EllipsisCharacter; //add dots ('...') when the text is trunked
                        horizonatlTextFormat.LineAlignment = StringAlignment.Center;
                        horizonatlTextFormat.Alignment = StringAlignment.Center;
                        // NoWrap keeps measured text on a single line, so
                        // MeasureStringHorizontally returns the full unwrapped width.
                        horizonatlTextFormat.FormatFlags = StringFormatFlags.NoWrap;
                    }

                    return horizonatlTextFormat;
                }
            }

            /// <summary>
            /// Measures each string in pixels on the adorner window's graphics and returns the sum,
            /// with per-item widths in the out array. Null or empty input returns 0 and an empty
            /// array.
            /// </summary>
            protected int MeasureStringsHorizontally(out int[] widths, params string[] strings)
            {
                widths = new int[0];
                if (strings == null || strings.Length == 0)
                {
                    return 0;
                }

                widths = new int[strings.Length];
                int totalWidth = 0;

                Graphics g = _designer.BehaviorService.AdornerWindowGraphics;

                // PageUnit is changed only for the measurement. The finally block restores the
                // saved state, even if measuring throws.
                GraphicsState gs = g.Save();
                try
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    
                    for (int i = 0; i < strings.Length; i++)
                    {
                        // The measured width is rounded up, then 2 pixels of padding are added. A
                        // text measuring 20.3 pixels becomes 21 + 2 = 23.
                        widths[i] = MeasureStringHorizontally(g, strings[i]) + ItemTextPadding.Width * 2;
                        totalWidth += widths[i];
                    }
                }
                finally
                {
                    g.Restore(gs);
                }

                return totalWidth;
            }

            protected int MeasureStringHorizontally(Graphics graphics, string itemText)
            {
                if(itemText == null || graphics == null)
                {
                    return 0;
                }
                // Measures from the origin using the adorner font and the no-wrap format. A null
                // text or graphics counts as zero width.
                return (int) Math.Ceiling(graphics.MeasureString(itemText, AdornerFont, new PointF(), HorizontalTextFormat).Width);
            }

            protected int[] GetItemWidths(int maxWidth, params string[] itemTexts)
            {
                int[] widths;
                // The total adds one pixel for each of the n-1 gaps between items and the 2-pixel
                // padding. For three items of 23 pixels, that is 69 + 2 + 2 = 73.
                int totalWidth = MeasureStringsHorizontally(out widths, itemTexts) + (itemTexts.Length - 1) + FieldItemsHorzPadding;

                // If the measured total is strictly below maxWidth, the natural widths are
                // returned unchanged.
                if (totalWidth < maxWidth)
                {
                    return widths;
                }

                // Otherwise every item gets an equal share of the space left after gaps and
                // padding, divided by n+1. With three items and maxWidth 60, that is (60 - 2 - 2)
                // / 4 = 14 each.
                widths[0] = ((maxWidth - (itemTexts.Length - 1) - FieldItemsHorzPadding) / (itemTexts.Length + 1));

                if (widths[0] == 0) 
                {
                    // A zero share is replaced by FieldItemsHorzPadding, which is 2.
                    widths[0] = FieldItemsHorzPadding;
                }

                // Copies the shared width into every remaining slot.
                for (int i = 1; i < widths.Length; i++)
                {
                    widths[i] = widths[0];
                }

                return widths;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                // Guards against running cleanup twice, so repeated Dispose calls do nothing.
                if (isDisposed) return;
                if (disposing)
                {
                    if (_designer != null)
                    {
                        // Removes the adorner directly, without calling OnRemoveDataAdorner or
                        // invalidating, and then stops listening for selection changes.
                        _designer.BehaviorService.Adorners.Remove(Adorner);
                    }
                    DetachEvents();

                    // Only resources whose getters ran are non-null. Each is disposed and its
                    // field cleared.
                    if(font != null) 
                    {
                        font.Dispose();
                        font = null;
                    }

                    if (backgroundBrush != null)
                    {
                        backgroundBrush.Dispose();
                        backgroundBrush = null;
                    }

                    if (foregroundBrush != null)
                    {
                        foregroundBrush.Dispose();
                        foregroundBrush = null;
                    }

                    if (borderPen != null)
                    {
                        borderPen.Dispose();
                        borderPen = null;
                    }

                    if (textBrush != null)
                    {
                        textBrush.Dispose();
                        textBrush = null;
                    }

                    if (itemTextBrush != null)
                    {
                        itemTextBrush.Dispose();
                        itemTextBrush = null;
                    }

                    if (selectedAdornerPen != null)
                    {
                        selectedAdornerPen.Dispose();
                        selectedAdornerPen = null;
                    }

                    if(textFormat != null)
                    {
                        textFormat.Dispose();
                        textFormat = null;
                    }

                    if(horizonatlTextFormat != null)
                    {
                        horizonatlTextFormat.Dispose();
                        horizonatlTextFormat = null;
                    }
                }
                // The object is marked disposed even when called with disposing false, in which
                // case no managed resources are touched.
                isDisposed = true;
            }
        
           
            #region IObjectSelector

            /// <summary>
            /// Contract for adorner parts that can select an object at a given point on the design
            /// surface.
            /// </summary>
            protected interface IObjectSelector
            {
                void SelectObjectAtPoint(Point point);
            }

            #endregion
        }
        #endregion

        #region public API

        /// <summary>
        /// Gives code in this assembly the report item held by the base designer.
        /// </summary>
        internal CustomReportItem ReportItem
        {
            get { return base.ReportItem; }
        }

        /// <summary>
        /// The collection that AddCustomProperties fills and PostFilterProperties publishes.
        /// </summary>
        internal CustomPropertyCollection DesignerCustomProperties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Called in second phase of initialization. Sample usages: adding designable properties.
        /// Actually called as first command in <see cref="DesignerVerb"/> execution.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            // Reads the site name before base initialization, so the component must already be
            // sited. AddCustomProperties runs last, after the base class has initialised the
            // component.
            AccessibleName = component.Site.Name;
            base.Initialize(component);
            AddCustomProperties();
        }

        /// <summary>
        ///	post process properties
        /// </summary>
        /// <param name="properties"></param>
        public sealed override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            // Runs after base filtering and sets each entry by descriptor name, so a designer
            // property replaces any property of the same name. The method is sealed, so derived
            // designers extend the grid only through DesignerCustomProperties.
            foreach (PropertyDescriptor descriptor in DesignerCustomProperties.PropertyDescriptors)
            {
                properties[descriptor.Name] = descriptor;
            }
        }

        /// <summary>
        /// Gets the component change service for the current component.
        /// </summary>
        protected IComponentChangeService ComponentChangeService
        {
            get
            {
                // Looked up through the report item's site. While there is no site, or the service
                // is missing, it stays null and the lookup is repeated on the next access.
                if (_componentChangeService == null)
                {
                    var site = ReportItem.Site;
                    if (site != null)
                    {
                        _componentChangeService =
                            (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    }
                }
                return _componentChangeService;
            }
        }

        protected sealed override bool OnItemPaint(PaintEventArgs pe)
        {
            // An empty or negative clip area paints nothing and returns false.
            if (pe.ClipRectangle.Width <= 0 || pe.ClipRectangle.Height <= 0)
            {
                return false;
            }
            GraphicsState originalState = pe.Graphics.Save();
            try
            {
                // The graphics state is saved first, so the clip and drawing changes are undone in
                // the finally block.
                pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);
                pe.Graphics.FillRectangle(Brushes.White, pe.ClipRectangle);
                Rectangle bounds = pe.ClipRectangle;
                // Width and height are reduced by one because DrawRectangle covers one pixel
                // beyond them. This keeps the right and bottom border lines inside the clip.
                bounds.Width--;
                bounds.Height--;
                pe.Graphics.DrawRectangle(Pens.Silver, bounds);

                var drawingBound = pe.ClipRectangle;
                // The glyph is drawn 2 pixels in from every edge. A clip of (0, 0, 100, 50) gives
                // the glyph (2, 2, 96, 46).
                drawingBound.Inflate(-2, -2);
                DrawGlyph(pe.Graphics, drawingBound);
            }
            finally
            {
                pe.Graphics.Restore(originalState);
            }
            return true;
        }

        /// <summary>
        /// Called with adding of new Control to Designed<see cref="Control"/>. Responsible for registering designer properties and so on.
        /// </summary>
        protected abstract void AddCustomProperties();

        /// <summary>
        /// Represents interface method for drawing Report-specific control icon.
        /// </summary>
        /// <param name="graphics">Paint Graphics instance.</param>
        /// <param name="bounds">Control bounds to be hinted.</param>
        protected abstract void DrawGlyph(Graphics graphics, Rectangle bounds);

        /// <summary>
        /// Changes the graphics so that one page unit is one twip, converts pixel bounds to twips
        /// in place, then applies the conversion service's reverse scale and scaling factor. The
        /// graphics is modified directly, so callers must save and restore its state themselves.
        /// </summary>
        protected void ScaleToTwipsGraphicsAndBound(Graphics graphics, ref RectangleF bounds)
        {
            //Scale printing from points to twips (20 twips = 1 point)
            graphics.PageUnit = GraphicsUnit.Point;
            // With Point units and a page scale of 1/20, one unit is one twentieth of a point,
            // which is one twip.
            graphics.PageScale = 1/20.0f;
            // 1440 twips make an inch, so at 96 DPI each pixel is 15 twips and 10 pixels become
            // 150.
            var horizScale = 1440/graphics.DpiX;
            var vertScale = 1440/graphics.DpiY;

            bounds.X = bounds.X*horizScale;
            bounds.Y = bounds.Y*vertScale;
            bounds.Width = bounds.Width*horizScale;
            bounds.Height = bounds.Height*vertScale;
            // The twip bounds are passed through ReverseScale, and the graphics is then scaled by
            // ScalingFactor on both axes.
            bounds = ConversionService.ReverseScale(bounds);
            var scale = ConversionService.ScalingFactor;
            graphics.ScaleTransform(scale, scale);
        }

        internal static bool IsEmptyExpression(ExpressionInfo expr)
        {
            // Compares by Equals against the shared empty expression.
            return EmptyExpression.Equals(expr);
        }

        private IExpressionEvaluatorService _evaluator;

        protected IExpressionEvaluatorService Evaluator
        {
            get
            {
                // Resolved through the component's site on first use. It stays null, and is
                // retried, while the component or its site is missing.
                if (_evaluator == null)
                {
                    _evaluator = GetEvaluatorService(Component);
                }
                return _evaluator;
            }
        }

        static private IExpressionEvaluatorService GetEvaluatorService(IComponent component)
        {
            IExpressionEvaluatorService service = null;
            if (component != null && component.Site != null)
            {
                service = component.Site.GetService(typeof(IExpressionEvaluatorService)) as
                    IExpressionEvaluatorService;
            }
            return service;
        }

        /// <summary>
        /// Returns null when no evaluator is available. The typed helpers below all go through this
        /// method.
        /// </summary>
        protected object EvaluateExpression(ExpressionInfo expression)
        {
            if (Evaluator == null)
                return null;
            return Evaluator.Evaluate(expression);
        }

        protected string EvaluateStringExpression(ExpressionInfo expression)
        {
            // Convert.ToString turns a null result into an empty string. Formatting uses the
            // invariant culture, so numbers do not pick up the user's locale.
            return Convert.ToString(EvaluateExpression(expression), CultureInfo.InvariantCulture);
        }

        protected int EvaluateInt32Expression(ExpressionInfo expression)
        {
            // Parses the string form with the invariant culture, so "12" gives 12. Text that is
            // not an integer raises the Convert exception.
            return Convert.ToInt32(EvaluateStringExpression(expression), CultureInfo.InvariantCulture);
        }

        protected double EvaluateDoubleExpression(ExpressionInfo expression)
        {
            // An empty result, including one from a missing evaluator, gives 0.0. Otherwise the
            // expression is evaluated a second time and parsed with the invariant culture, so
            // "1.5" gives 1.5 in any locale.
            if (EvaluateStringExpression(expression).Length > 0)
                return
                    Convert.ToDouble(EvaluateStringExpression(expression),
                        CultureInfo.InvariantCulture);
            return 0.0;

        }
        
        protected bool EvaluateBooleanExpression(ExpressionInfo expression)
        {
            // Convert.ToBoolean accepts "True" or "False" in any letter case. Any other text
            // raises the Convert exception.
            return Convert.ToBoolean(EvaluateStringExpression(expression), CultureInfo.InvariantCulture);
        }

        protected Enum EvaluateEnumExpression(ExpressionInfo expression, Enum defaultValue)
        {
            var value = EvaluateStringExpression(expression);
            var enumValue = defaultValue;
            var type = defaultValue.GetType();
            // Enum.IsDefined with a string needs an exact, case-sensitive member name. "Bold" maps
            // to that member, while "bold" or an empty result keeps the default passed in.
            if (Enum.IsDefined(type, value))
            {
                enumValue = (Enum)Enum.Parse(type, value);
                
            }
            return enumValue;
        }

        internal LineStyle EvaluateDesignLineStyle(DesignLineStyle designLineStyle)
        {
            // The default line colour falls back to transparent if it cannot be read as a colour.
            // A set LineColor then overrides it, and falls back to that default if it cannot be
            // read.
            var color = Utils.Evaluate<string>(Evaluator, designLineStyle.DefaultLineColor).ToColor(Color.Transparent);

            if (designLineStyle.LineColor != null)
            {
                color = Utils.Evaluate<string>(Evaluator, designLineStyle.LineColor).ToColor(color);
            }

            var width = EvaluateStringExpression(designLineStyle.DefaultLineWidth);

            // The user's width replaces the default only when it is constant and parses to a valid
            // Length. A non-constant width such as a field reference leaves the default in place.
            if (designLineStyle.LineWidth != null && designLineStyle.LineWidth.IsConstant)
            {
                var tempWidth = (Length)EvaluateStringExpression(designLineStyle.LineWidth);

                if (tempWidth.IsValid)
                {
                    width = tempWidth.ToString(CultureInfo.InvariantCulture);
                }
            }

            // The width text is cast to Length only here, after choosing between the default and
            // the override.
            return new LineStyle(color, (Length)width);
        }

        internal FillStyle EvaluateDesignFillStyle(DesignFillStyle designFillStyle)
        {
            // The gradient starts from the default style, or None if that is not a defined
            // GradientType name. A constant GradientStyle may then override it.
            var gradient = (GradientType)EvaluateEnumExpression(designFillStyle.DefaultGradientStyle, GradientType.None);

            if(designFillStyle.GradientStyle != null && designFillStyle.GradientStyle.IsConstant)
            {
                gradient = (GradientType)EvaluateEnumExpression(designFillStyle.GradientStyle, gradient);
            }

            // The fill colour resolves the default first, falling back to transparent, then the
            // user's FillColor, falling back to that default.
            var fillColor = Utils.Evaluate<string>(Evaluator, designFillStyle.DefaultFillColor).ToColor(Color.Transparent);

            fillColor = Utils.Evaluate<string>(Evaluator, designFillStyle.FillColor).ToColor(fillColor);

            // Without a gradient, only the fill colour matters and a solid FillStyle is returned.
            // The end colour is not evaluated.
            if(gradient == GradientType.None)
            {
                return new FillStyle(fillColor);
            }
            // The end colour is resolved the same way as the fill colour, default first and then
            // the user's value.
            var endColor = Utils.Evaluate<string>(Evaluator, designFillStyle.DefaultGradientEndColor).ToColor(Color.Transparent);

            endColor = Utils.Evaluate<string>(Evaluator, designFillStyle.GradientEndColor).ToColor(endColor);

            return new FillStyle(gradient, fillColor, endColor);
        }

        internal TextStyle EvaluateDesignTextStyle(DesignTextStyle designTextStyle)
        {
            var fontFamily = EvaluateStringExpression(designTextStyle.DefaultFontFamily);

            if (designTextStyle.FontFamily != null && designTextStyle.FontFamily.IsConstant)
            {
                fontFamily = EvaluateStringExpression(designTextStyle.FontFamily);
            }

            var fontSize = EvaluateStringExpression(designTextStyle.DefaultFontSize);

            if (designTextStyle.FontSize != null && designTextStyle.FontSize.IsConstant)
            {
                // The font size is overridden only by a constant value that parses to a valid
                // Length. Otherwise the default size text is kept.
                if(((Length)EvaluateStringExpression(designTextStyle.FontSize)).IsValid)
                {
                    fontSize = EvaluateStringExpression(designTextStyle.FontSize);
                }
            }

            var fontStyle = (FontStyleEx)EvaluateEnumExpression(designTextStyle.DefaultFontStyle, FontStyleEx.Regular);

            if (designTextStyle.FontStyle != null && designTextStyle.FontStyle.IsConstant)
            {
                fontStyle = (FontStyleEx)EvaluateEnumExpression(designTextStyle.FontStyle, fontStyle);
            }

            // The default font colour falls back to black.
            var fontColor = Utils.Evaluate<string>(Evaluator, designTextStyle.DefaultFontColor).ToColor(Color.Black);
            // The user's colour is trimmed before conversion. If the evaluation returns null, the
            // null-conditional keeps the default colour.
            fontColor = Utils.Evaluate<string>(Evaluator, designTextStyle.FontColor)?.Trim().ToColor(fontColor) ?? fontColor;

            return new TextStyle(fontFamily, (Length)fontSize, fontStyle, fontColor);
        }

        #endregion
    }

    /// <summary>
    /// Represents a pattern of using changed properties for Control.
    /// </summary>
    internal sealed class SuspendLayoutTransaction : IDisposable
    {
        /// <summary>
        /// The control whose layout is suspended. It may be null, in which case both the
        /// constructor and Dispose do nothing with it.
        /// </summary>
        private readonly Control _controlToSuspend;
        private readonly bool _performLayout;

        /// <summary>
        /// Initializes a new instance of <see cref="SuspendLayoutTransaction"/> class starts <see cref="Control.SuspendLayout"/>.
        /// </summary>
        /// <param name="controlToSuspend">A control to suspend.</param>
        public SuspendLayoutTransaction(Control controlToSuspend)
            : this(controlToSuspend, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SuspendLayoutTransaction"/> class starts <see cref="Control.SuspendLayout"/>.
        /// </summary>
        /// <param name="controlToSuspend">A control to suspend.</param>
        /// <param name="performLayout">If set to true, <see cref="Control.PerformLayout()"/> will be called on finish.</param>
        public SuspendLayoutTransaction(Control controlToSuspend, bool performLayout)
        {
            _controlToSuspend = controlToSuspend;
            // Layout is suspended as soon as the object is created, so it is meant to be used in a
            // using block that ends with Dispose.
            if (_controlToSuspend != null)
            {
                _controlToSuspend.SuspendLayout();
            }

            _performLayout = performLayout;
        }

        #region IDisposable Members

        /// <summary>
        /// Stops the transaction by calling to <see cref="Control.ResumeLayout()"/> if changes were made.
        /// </summary>
        public void Dispose()
        {
            if (_controlToSuspend != null)
            {
                // Resumes layout, passing the flag that decides whether pending layout runs
                // immediately.
                _controlToSuspend.ResumeLayout(_performLayout);
            }
        }

        #endregion
    }
}
