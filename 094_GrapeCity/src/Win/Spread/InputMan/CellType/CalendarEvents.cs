namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;

    public delegate void ScrolledEventHandler(object sender, ScrolledEventArgs e);

    public delegate void ClickDateEventHandler(object sender, ClickDateEventArgs e);
}
