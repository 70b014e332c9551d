using System;
using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>A style that cells take by its name (their StyleName).</summary>
    public class NamedStyle : StyleInfo
    {
        public NamedStyle() : this(string.Empty)
        {
        }

        public NamedStyle(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    /// <summary>A sheet's named styles.</summary>
    public class NamedStyleCollection : Collection<NamedStyle>
    {
        /// <summary>A style by its name (ignoring case), or null.</summary>
        public NamedStyle Find(string name)
        {
            foreach (NamedStyle style in this)
                if (string.Equals(style.Name, name, StringComparison.OrdinalIgnoreCase))
                    return style;
            return null;
        }
    }

    public partial class SheetView
    {
        /// <summary>The styles the sheet's cells take by name.</summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public NamedStyleCollection NamedStyles { get; set; } = new NamedStyleCollection();

        public bool ShouldSerializeNamedStyles() => NamedStyles.Count > 0;
    }

    public partial class Cell
    {
        /// <summary>The name of the sheet's named style whose colours the cell takes where it has none of its own.</summary>
        public string StyleName
        {
            get { return sheet.Find(Row, Column)?.StyleName; }
            set { sheet.Get(Row, Column).StyleName = value; sheet.Parent?.Invalidate(); }
        }

        private NamedStyle NamedStyle => StyleName == null ? null : sheet.NamedStyles?.Find(StyleName);
    }
}
