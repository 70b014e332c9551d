/*
 * Names the four Unicode Vertical_Orientation values as byte-sized members.
 */
namespace C1.Util
{
    internal enum VerticalOrientation: byte
    {
        U,
        R,
        Tu, 
        Tr, 
    }
}
