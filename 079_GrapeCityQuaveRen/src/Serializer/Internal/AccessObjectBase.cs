/*
 * Base wrapper for Access objects that reads Visible, Name and SpecialEffect through a late-bound
 * property get on every access, with no caching. SpecialEffect is virtual so derived wrappers can
 * change how it is read.
 */
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal abstract class AccessObjectBase : UnmanagedWrapper
    {
        protected AccessObjectBase(object unmanagedObject)
            : base(unmanagedObject)
        {

        }

        public bool Visible
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "Visible");
            }
        }

        public string Name
        {
            get
            {
                return (string)AccessHelper.GetProperty(UnmanagedObject, "Name");
            }
        }
        public virtual byte SpecialEffect
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "SpecialEffect");
            }
        }
    }
}
