using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// A time picker value as stored in the sjs styles: hour (First), minute (Second) and second
    /// (Third). Unset parts stay null.
    /// </summary>
    internal class Triplet
    {
        public int? First { get; set; }

        public int? Second { get; set; }

        public int? Third { get; set; }

        public Triplet Clone()
        {
            return (Triplet)MemberwiseClone();
        }
    }

    /// <summary>
    /// A multi-column data source of a cell type: the data manager table ("datamanagerTable"), its
    /// columns ("columns") and the view name ("viewName").
    /// </summary>
    internal class StyleRuleSet
    {
        public string Title { get; set; }

        public IReadOnlyList<StyleRule2> Rules { get; set; }

        public string Note { get; set; }
    }

    /// <summary>
    /// The option data source of a multi-column cell type: its name, raw values, data source,
    /// item names and per-item cell styles.
    /// </summary>
    internal class StyleValueSet
    {
        public string Name { get; set; }

        public JArray Values { get; set; }

        public StyleRuleSet RuleSet { get; set; }

        public IReadOnlyList<string> Items { get; set; }

        public IReadOnlyList<CellAppearance> Entries { get; set; }
    }

    /// <summary>
    /// The base cell type of a cell type definition: only its type name.
    /// </summary>
    internal class NameHolder
    {
        public string Name { get; set; }
    }
}
