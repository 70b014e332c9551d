namespace DataDynamics.JaldaFen
{
    /// <summary>
    /// Lightweight proxy to the api of GrapeCity.QuaveRen.Resources
    /// </summary>
    internal class ResourcesLink : GrapeCity.QuaveRen.Resources
    {
        /// <summary>
        /// Exists only to derive from the resources type so its members can be reached from this
        /// namespace; it adds nothing of its own.
        /// </summary>
        public ResourcesLink()
        {
        }
    }
}
