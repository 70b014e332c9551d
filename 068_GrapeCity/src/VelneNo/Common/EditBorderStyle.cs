/*
 * Lists the border styles an edit control can take, including None.
 */
namespace VelneNo.Common
{
    internal enum EditBorderStyle
    {
        None,
        Fixed3D,
        FixedSingle,
        System
    }
}
