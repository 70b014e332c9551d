/*
 * Common base for every control wrapper the factory creates, reading position, size, border and
 * section from the wrapped control on each access. Width, Height, Tag and the border members are
 * virtual, so subclasses such as AccessPagebreak can return fixed values instead.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal abstract class AccessControlBase : AccessCommonBase
    {
        protected AccessControlBase(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        /// <summary>
        /// The section number is converted to int and wrapped in a new SectionIndex, so a null
        /// value gives section 0.
        /// </summary>
        public SectionIndex Section => new SectionIndex(
            System.Convert.ToInt32(
                AccessHelper.GetProperty(UnmanagedObject, "Section"),
                CultureInfo.InvariantCulture
            )
        );

        public virtual string Tag => (string)AccessHelper.GetProperty(UnmanagedObject, "Tag");
        public short Left => (short)AccessHelper.GetProperty(UnmanagedObject, "Left");
        public short Top => (short)AccessHelper.GetProperty(UnmanagedObject, "Top");
        public virtual short Width => (short)AccessHelper.GetProperty(UnmanagedObject, "Width");
        public virtual short Height => (short)AccessHelper.GetProperty(UnmanagedObject, "Height");
        public virtual byte BorderStyle => (byte)AccessHelper.GetProperty(UnmanagedObject, "BorderStyle");
        public virtual byte BorderWidth => (byte)AccessHelper.GetProperty(UnmanagedObject, "BorderWidth");
        public virtual int BorderColor => System.Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "borderColor"), CultureInfo.InvariantCulture);
    }
}
