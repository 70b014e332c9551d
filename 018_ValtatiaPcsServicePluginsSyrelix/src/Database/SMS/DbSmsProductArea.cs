namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [ProductArea] row, held by name in TelteRioMetaData; nothing reads its columns.
    /// </summary>
    public class DbSmsProductArea
    {
    }
}
