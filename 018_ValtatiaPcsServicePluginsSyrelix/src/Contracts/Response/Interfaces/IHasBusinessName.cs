namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response.Interfaces
{
    /// <summary>
    /// A downloaded order or customer, by the business it belongs to.
    /// </summary>
    public interface IHasBusinessName
    {
        string BusinessName { get; }
    }
}
