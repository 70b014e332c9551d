/*
 * Common picture members shared by reports and embedded image controls.
 */
namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    internal interface IAccessImage
    {
        byte SizeMode { get; }
        object Picture { get; }
        byte PictureType { get; }
    }
}
