/*
 * Codes are stored as unsigned 32-bit values: 4294966695 minus 2^32 is -601, the signed int form
 * of the same code.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum DialogChangeStatus : long
{
	CDN_FIRST = 4294966695L,
	CDN_HELP = 4294966691L,
	CDN_INITDONE = 4294966695L,
	CDN_SELCHANGE = 4294966694L,
	CDN_FOLDERCHANGE = 4294966693L,
	CDN_SHAREVIOLATION = 4294966692L,
	CDN_FILEOK = 4294966690L,
	CDN_TYPECHANGE = 4294966689L
}
