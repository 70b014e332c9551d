/*
 * Wraps an image control, adding alignment and picture data and implementing IAccessImage with its
 * own SizeMode, Picture and PictureType.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls
{
    internal class AccessEmbeddedImage : AccessBackgroundControlBase, IAccessImage
    {
        public AccessEmbeddedImage(object unmanagedControlObject) : base(unmanagedControlObject)
        {
        }

        public byte PictureAlignment => (byte) AccessHelper.GetProperty(UnmanagedObject, "PictureAlignment");
        public object Application => AccessHelper.GetProperty(UnmanagedObject, "Application");
        public object Parent => AccessHelper.GetProperty(UnmanagedObject, "Parent");
        /// <summary>
        /// Write-only: setting it forwards the value to the wrapped control's InSelection property,
        /// and there is no getter to read it back.
        /// </summary>
        public bool InSelection
        {
            set => AccessHelper.SetProperty(UnmanagedObject, "InSelection", value);
        }

        public byte SizeMode => (byte)AccessHelper.GetProperty(UnmanagedObject, "SizeMode");
        public object Picture => AccessHelper.GetProperty(UnmanagedObject, "Picture");
        public byte PictureType => (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureType");
    }
}
