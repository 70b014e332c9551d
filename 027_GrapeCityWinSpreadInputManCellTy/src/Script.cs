namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// One script (GDI character set) a font is made for, as NativeMethods.GetScripts reports it: the font
    /// editors list them by Name and build the font with ID as its GdiCharSet.
    /// </summary>
    internal class Script
    {
        public Script(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public override string ToString() => Name;
    }
}
