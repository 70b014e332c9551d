using System;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// An editor control on a cell type's property page that shows and edits one property: the page gives it the
    /// property's value when the property's type is one of <see cref="CanBindTypes"/>, takes the value back on
    /// <see cref="ValueChanged"/>, and puts <see cref="RestoredValue"/> back when the value was refused.
    /// </summary>
    internal interface IPropertyBindable
    {
        object Value { get; set; }

        bool ReadOnly { get; set; }

        Type[] CanBindTypes { get; }

        object RestoredValue { get; set; }

        event EventHandler ValueChanged;
    }
}
