namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>The assembly names the design-time attributes of the input controls refer to.</summary>
    internal static class AssemblyRef
    {
        /// <summary>The input controls' designers and editors (not part of this build; the attributes only name them).</summary>
        internal const string PluginInputManDesign = "GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457";
    }
}
