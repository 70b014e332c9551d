/*
 * Extends IWorkbookProtection with a flag for using a custom palette.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    interface IProtectionWithPalette : IWorkbookProtection
    {
        bool UseCustomPalette { get; }
    }
}
