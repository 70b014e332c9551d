using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// One OpenXml pivotHierarchy of a pivot table (PivotTable2.ValueFormats): its flags, member
    /// properties (mps), member sets (members) and the raw extLst. Written from PivotPartReader
    /// (read), PivotXmlWriter (write) and PivotTable2 (copy).
    /// </summary>
    internal class PivotHierarchy
    {
        public string Caption { get; set; }

        // The four drag flags default to true; the writer writes them only as "0".
        public bool DragOff { get; set; } = true;
        public bool DragToRow { get; set; } = true;
        public bool DragToCol { get; set; } = true;
        public bool DragToPage { get; set; } = true;

        public bool DragToData { get; set; }
        public bool IncludeNewItemsInFilter { get; set; }
        public bool MultipleItemSelectionAllowed { get; set; }
        public bool Outline { get; set; }
        public bool ShowInFieldList { get; set; }
        public bool SubtotalTop { get; set; }

        public List<MemberProperty> MemberProperties { get; } = new List<MemberProperty>();

        public List<MemberSet> MemberSets { get; } = new List<MemberSet>();

        /// <summary>The extLst element as raw XML, written back unescaped.</summary>
        public string ExtensionXml { get; set; }

        /// <summary>A deep copy (member properties and member sets are copied too).</summary>
        public PivotHierarchy Clone()
        {
            var fresh = new PivotHierarchy
            {
                Caption = Caption,
                DragOff = DragOff,
                DragToRow = DragToRow,
                DragToCol = DragToCol,
                DragToPage = DragToPage,
                DragToData = DragToData,
                IncludeNewItemsInFilter = IncludeNewItemsInFilter,
                MultipleItemSelectionAllowed = MultipleItemSelectionAllowed,
                Outline = Outline,
                ShowInFieldList = ShowInFieldList,
                SubtotalTop = SubtotalTop,
                ExtensionXml = ExtensionXml,
            };
            foreach (var property in MemberProperties)
            {
                fresh.MemberProperties.Add(property.Clone());
            }
            foreach (var set in MemberSets)
            {
                fresh.MemberSets.Add(set.Clone());
            }
            return fresh;
        }
    }

    /// <summary>An OpenXml mp (member property) of a pivot hierarchy.</summary>
    internal class MemberProperty
    {
        public string Name { get; set; }
        public bool ShowCell { get; set; }
        public bool ShowTip { get; set; }
        public bool ShowAsCaption { get; set; }
        public int NameLength { get; set; }
        /// <summary>pPos; -1 = not set (written when 0 or above).</summary>
        public int PropertyPosition { get; set; } = -1;
        public int PropertyLength { get; set; }
        public int Level { get; set; }
        /// <summary>field; -1 = not set.</summary>
        public int FieldIndex { get; set; } = -1;

        public MemberProperty Clone()
        {
            return (MemberProperty)MemberwiseClone();
        }
    }

    /// <summary>An OpenXml members element: the member names of one hierarchy level.</summary>
    internal class MemberSet
    {
        public int Level { get; set; }

        /// <summary>Member names in order; a null entry is an unnamed member.</summary>
        public List<string> Members { get; } = new List<string>();

        public MemberSet Clone()
        {
            var copy = new MemberSet { Level = Level };
            copy.Members.AddRange(Members);
            return copy;
        }
    }
}
