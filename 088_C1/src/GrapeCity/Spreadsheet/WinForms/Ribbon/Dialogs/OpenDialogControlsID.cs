/*
 * Control IDs for the open dialog. ButtonOpen and ButtonCancel share values 1 and 2 with
 * SaveDialogControlsID's ButtonSave and ButtonCancel.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal enum OpenDialogControlsID
{
	ButtonCancel = 2,
	ButtonHelp = 1038,
	ButtonOpen = 1,
	CheckBoxReadOnly = 1040,
	ComboFileName = 1148,
	ComboFileType = 1136,
	ComboFolder = 1137,
	DefaultView = 1121,
	GroupFolder = 1088,
	LabelFileName = 1090,
	LabelFileType = 1089,
	LabelLookIn = 1091,
	LeftToolBar = 1184
}
