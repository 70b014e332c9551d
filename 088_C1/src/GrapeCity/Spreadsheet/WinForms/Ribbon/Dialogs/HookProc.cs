/*
 * Hook callback signature in which lParam is pointer-sized and the other two parameters are
 * 32-bit.
 */
#nullable disable

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

internal delegate int HookProc(int nCode, int wParam, nint lParam);
