/*
 * Extends IPictureFormat with one read-only flag, HasPictureEffects.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IExtendedPictureFormat : IPictureFormat
    {
        bool HasPictureEffects { get; }
    }
}
