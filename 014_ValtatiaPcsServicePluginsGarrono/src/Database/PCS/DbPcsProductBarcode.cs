/*
 * Defines a class with no members beyond a parameterless constructor that does nothing.
 */
namespace Valtatia.PcsServicePlugins.Garronor.Database.PCS
{
    public class DbPcsProductBarcode
    {
        public DbPcsProductBarcode(){


        }
    }
}
