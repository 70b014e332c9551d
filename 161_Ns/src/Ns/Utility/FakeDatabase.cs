/*
 * Holds a database name and connection string, both defaulting to empty.
 */
namespace Ns.Utility;

public class FakeDatabase
{
    public string DbName { get; set; } = string.Empty;

    public string ConnectionString { get; set; } = string.Empty;
}
