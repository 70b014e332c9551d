/*
 * A ScrollingButton variant whose constructor gives its inner Button a Fixed3D border style.
 */
using System.ComponentModel;
using VelneNo.Common;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <inheritdoc />
    [ToolboxItem(false)]
    class Fixed3DScrollingButton : ScrollingButton
    {
        public Fixed3DScrollingButton()
        {
            this.Button.BorderStyle = VelneNo.Common.EditBorderStyle.Fixed3D;
        }
    }
}
