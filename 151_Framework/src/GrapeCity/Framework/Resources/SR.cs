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
    }
}
