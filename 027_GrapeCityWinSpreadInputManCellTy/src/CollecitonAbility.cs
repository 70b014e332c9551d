using System;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>What a collection editor's types builder lets the user do with the collection.</summary>
    [Flags]
    internal enum CollecitonAbility
    {
        Editable = 1,
        ReadOnly = 2,
        NoClone = 4,
        SupportFormat = 8,
        SupportTemplates = 16,
        BuildFromResult = 32
    }
}
