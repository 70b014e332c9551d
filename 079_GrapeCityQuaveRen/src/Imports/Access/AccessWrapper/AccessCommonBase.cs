namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    /// <summary>
    /// Common base class for access objects which overrides properties that are common to Controls and Report Sections.
    /// </summary>
    internal abstract class AccessCommonBase : AccessObjectBase
    {
        protected AccessCommonBase(object unmanagedObject) : base(unmanagedObject) { }

        /// <summary>
        /// These casts throw InvalidCastException if the COM property returns a boxed value of
        /// another type.
        /// </summary>
        public bool Visible => (bool)AccessHelper.GetProperty(UnmanagedObject, "Visible");

        public string Name => (string)AccessHelper.GetProperty(UnmanagedObject, "Name");

        /// <summary>
        /// Virtual so subclasses can read SpecialEffect differently. The base version needs the COM
        /// value to be a byte.
        /// </summary>
        public virtual byte SpecialEffect => (byte)AccessHelper.GetProperty(UnmanagedObject, "SpecialEffect");
    }
}
