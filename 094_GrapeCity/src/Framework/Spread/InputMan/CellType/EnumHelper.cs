namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>Checks the value of an enumeration that is numbered without gaps.</summary>
    internal static class EnumHelper
    {
        /// <summary>True when the value lies between the first and the last member, both included.</summary>
        public static bool IsValid(int value, int minimum, int maximum)
        {
            return value >= minimum && value <= maximum;
        }
    }
}
