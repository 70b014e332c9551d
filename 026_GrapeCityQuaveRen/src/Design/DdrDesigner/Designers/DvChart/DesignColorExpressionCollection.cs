/*
 * Exposes a chart's custom colour palette to the property grid, with one designer item per colour
 * expression. DesignColorExpressionCollection holds the model's ExpressionInfoCollection and
 * creates a ColorExpressionDesigner for each entry. Each of those designers shares the same
 * collection. When its Color property changes, it writes the new value back into that collection
 * at the index read from the end of its site name. New entries start as the default palette
 * colour.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class DesignColorExpressionCollection : DesignCollection<ExpressionInfo, ColorExpressionDesigner>
    {
        private readonly ExpressionInfoCollection _expressions;
        private readonly ReportItem _parent;
        internal DesignColorExpressionCollection(ExpressionInfoCollection expressions, ReportItem parent)
        {
            _parent = parent;
            // The collection is required because every item designer writes back into it. The
            // parent may be null and is only passed on to the item designers.
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            // Initialize must run after both fields are set, because the base class may call
            // CreateDesigner for existing entries, and that reads _expressions and _parent.
            Initialize(expressions);
        }

        protected override ExpressionInfo CreateItem(Type type)
        {
            // The requested type is ignored. Every new palette entry starts as the
            // DefaultPaletteColor string parsed as an expression.
            return ExpressionInfo.FromString(ColorExpressionDesigner.DefaultPaletteColor);
        }

        public override ColorExpressionDesigner CreateDesigner(ExpressionInfo item)
        {
            return new ColorExpressionDesigner(_expressions, item, _parent);
        }

        /// <summary>
        /// The designer is added to this collection first and then to the host's container. Adding
        /// it to the container gives it a Site, and Index and write-back depend on that site.
        /// </summary>
        public void AddItem(ExpressionInfo item, IDesignerHost designerHost)
        {
            var instance = CreateDesigner(item);
            Add(instance);
            designerHost.Container.Add(instance);
        }
    }

    internal sealed class ColorExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
    {
        private readonly ExpressionInfoCollection _expressions;

        public PropertyDescriptor ExpressionProperty { get; }

        public ReportItem Parent { get; }

        public override string ToString()
        {
            return $"Color{Index}";
        }

        public ColorExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, ReportItem parent)
        {
            Parent = parent;
            _expressions = expressions;
            Component = expression;
            // The descriptor is kept so callers can reach the Color property directly. Its
            // attributes give the grid a default of DefaultPaletteColor, a Color base type for the
            // expression, and the style colour converter and editor.
            ExpressionProperty = AddProperty(this, x => x.Color,
                new DefaultValueAttribute(typeof(Color), DefaultPaletteColor),
                Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleColorExpressionInfoConverter>)),
                Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
        }

        /// <summary>
        /// Parses the position from the text after the last dot of the site name. For example,
        /// "Palette.2" gives 2, so ToString returns "Color2". With no site or no dot it returns -1,
        /// and a non-numeric suffix makes int.Parse throw.
        /// </summary>
        int Index
        {
            get
            {
                if(Site == null)
                    return -1;
                int i = Site.Name.LastIndexOf('.');
                if (i < 0)
                    return -1;

                return int.Parse(Site.Name.Substring(i + 1));
            }
        }

        [Browsable(false)]
        public ExpressionInfo Component { get; private set; }
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Color
        {
            get { return Component; }
            set
            {
                // Assigning the current value again does nothing, so the shared collection is not
                // rewritten.
                if (Equals(Component, value))
                    return;
                Component = value;
                int index = Index;
                // An unsited designer only updates its own Component; the collection entry is left
                // as it was.
                if (index >= 0)
                {
                    _expressions[index] = value;
                }
            }
        }

        /// <summary>
        /// Used both as the value of new palette entries and as the grid's default for the Color
        /// property.
        /// </summary>
        internal static string DefaultPaletteColor = "Silver";
    }
}
