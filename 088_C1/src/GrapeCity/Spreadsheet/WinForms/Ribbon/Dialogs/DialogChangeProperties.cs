/*
 * Codes count up by one from CDM_FIRST, and CDM_GETSPEC shares that value, so those two members
 * are aliases.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum DialogChangeProperties
{
	CDM_FIRST = 0x464,
	CDM_GETSPEC = 0x464,
	CDM_GETFILEPATH = 0x465,
	CDM_GETFOLDERPATH = 0x466,
	CDM_GETFOLDERIDLIST = 0x467,
	CDM_SETCONTROLTEXT = 0x468,
	CDM_HIDECONTROL = 0x469,
	CDM_SETDEFEXT = 0x46A
}
