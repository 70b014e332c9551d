/*
 * Wraps a page break control, replacing the tag, size, border and effect reads with constants so
 * none of them touch the wrapped object. Only position and section are still read.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessPagebreak : AccessControlBase
    {
        public AccessPagebreak(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public override string Tag => string.Empty;
        public override short Width => 360;
        public override short Height => 0;
        public override byte BorderStyle => 0;
        public override byte BorderWidth => 0;
        public override int BorderColor => 0;
        public override byte SpecialEffect => 0;
    }
}
