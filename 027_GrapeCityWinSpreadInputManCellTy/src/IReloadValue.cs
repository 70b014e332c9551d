namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>An editor control on a property page that takes the property's value again after the preview changed it.</summary>
    internal interface IReloadValue
    {
        object ReloadValue { set; }
    }
}
