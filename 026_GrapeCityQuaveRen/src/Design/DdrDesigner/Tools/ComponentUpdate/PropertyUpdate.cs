/*
 * Contract for a single property change that is either committed or rolled back.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate
{
    internal abstract class PropertyUpdate
    {
        public abstract void Commit();

        public abstract void Rollback();
    }
}
