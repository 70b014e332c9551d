namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate
{
    /// <summary>
    /// Interface represents the contract to register with the UpdateMessageProvider to be able to receive update notifications.
    /// </summary>
    internal interface IComponentUpdateProvider
    {
        /// <summary>
        /// Gets the component update information.
        /// </summary>
        ComponentUpdate ComponentUpdate { get; }
    }
}
