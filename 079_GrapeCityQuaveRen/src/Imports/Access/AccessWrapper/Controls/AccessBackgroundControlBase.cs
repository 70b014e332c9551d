/*
 * Adds background color and style to controls that paint a fill; rectangles, embedded images and
 * the text control base derive from it.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal abstract class AccessBackgroundControlBase : AccessControlBase
    {
        protected AccessBackgroundControlBase(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public int BackColor => System.Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "backColor"), CultureInfo.InvariantCulture);
        public byte BackStyle => (byte)AccessHelper.GetProperty(UnmanagedObject, "backStyle");
    }
}
