namespace Valtatia.PcsServicePlugins.Garronor.Contracts
{
    /// <summary>
    /// The status a packed order line is uploaded with (the SyreLix plug-in sends 0 for a packed line).
    /// </summary>
    public enum OrderStatus
    {
        Approved = 0
    }
}
