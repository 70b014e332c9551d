namespace GrapeCity.Framework.Resources
{
    using System.Runtime.CompilerServices;
    using System.Resources;

    internal class SR
    {
        /// <summary>
        /// Has no members; creating an instance does nothing.
        /// </summary>
        public SR()
        {
        }

        /// <summary>The text of a resource of this framework; the part ships no resources, so the lookup of C1.Framework.SR gives the name itself.</summary>
        public static string GetString(string name)
        {
            return C1.Framework.SR<SR>.GetString(name);
        }
    }
}
