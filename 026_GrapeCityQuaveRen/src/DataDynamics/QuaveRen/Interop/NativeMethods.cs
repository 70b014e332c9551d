/*
 * Holds Win32 and OLE dialog constants, the hook delegate, and the structures that
 * InsertOleObjectDialog marshals to native code. The IOF_* values are bit flags that are combined
 * into OLEUIINSERTOBJECT.dwFlags. OLEUI_OK is the result checked for success. The SWP_* values are
 * combined for SetWindowPos. RECT and OLEUIINSERTOBJECT use sequential layout, so their field
 * order must stay as declared to match the native structures.
 */
namespace DataDynamics.QuaveRen.Interop {
    using System;
    using System.Drawing;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows.Forms;

    internal sealed class NativeMethods
    {
        /// <summary>
        /// Sent to the hook procedure just before the dialog is shown.
        /// </summary>
        public const int WM_INITDIALOG = 0x0110;
        public const int S_OK = 0;

        /// <summary>
        /// Each IOF_* value is a separate bit, so flags are combined with | and tested with &amp;.
        /// </summary>
        public const int IOF_SHOWHELP = 0x00000001;
        public const int IOF_SELECTCREATENEW = 0x00000002;
        public const int IOF_SELECTCREATEFROMFILE = 0x00000004;
        public const int IOF_CHECKLINK = 0x00000008;
        public const int IOF_CHECKDISPLAYASICON = 0x00000010;
        public const int IOF_CREATENEWOBJECT = 0x00000020;
        public const int IOF_CREATEFILEOBJECT = 0x00000040;
        public const int IOF_CREATELINKOBJECT = 0x00000080;
        public const int IOF_DISABLELINK = 0x00000100;
        public const int IOF_VERIFYSERVERSEXIST = 0x00000200;
        public const int IOF_DISABLEDISPLAYASICON = 0x00000400;
        public const int IOF_HIDECHANGEICON = 0x00000800;
        public const int IOF_SHOWINSERTCONTROL = 0x00001000;
        public const int IOF_SELECTCREATECONTROL = 0x00002000;
        public const int OLEUI_FALSE = 0;
        public const int OLEUI_SUCCESS = 1;
        /// <summary>
        /// The only return value treated as success by RunDialog.
        /// </summary>
        public const int OLEUI_OK = 1;
        public const int OLEUI_CANCEL = 0;
        public const int OLEUI_ERR_STANDARDMIN = 0;
        public const int OLEUI_ERR_STRUCTURENULL = 0;
        public const int OLEUI_ERR_STRUCTUREINVALID = 0;
        public const int OLEUI_ERR_CBSTRUCTINCORRECT = 0;
        public const int OLEUI_ERR_HWNDOWNERINVALID = 0;
        public const int OLEUI_ERR_LPSZCAPTIONINVALID = 0;
        public const int OLEUI_ERR_LPFNHOOKINVALID = 0;
        public const int OLEUI_ERR_HINSTANCEINVALID = 0;
        public const int OLEUI_ERR_LPSZTEMPLATEINVALID = 0;
        public const int OLEUI_ERR_HRESOURCEINVALID = 0;
        public const int OLEUI_ERR_FINDTEMPLATEFAILURE = 0;
        public const int OLEUI_ERR_LOADTEMPLATEFAILURE = 0;
        public const int OLEUI_ERR_DIALOGFAILURE = 0;
        public const int OLEUI_ERR_LOCALMEMALLOC = 0;
        public const int OLEUI_ERR_GLOBALMEMALLOC = 0;
        public const int OLEUI_ERR_LOADSTRING = 0;
        public const int OLEUI_ERR_OLEMEMALLOC = 0;
        public const int OLEUI_ERR_STANDARDMAX = 0;
        public const int OLEUI_IOERR_LPSZFILEINVALID = 0;
        public const int OLEUI_IOERR_LPFORMATETCINVALID = 0;
        public const int OLEUI_IOERR_PPVOBJINVALID = 0;
        public const int OLEUI_IOERR_LPIOLECLIENTSITEINVALID = 0;
        public const int OLEUI_IOERR_LPISTORAGEINVALID = 0;
        public const int OLEUI_IOERR_SCODEHASERROR = 0;
        public const int OLEUI_IOERR_LPCLSIDEXCLUDEINVALID = 0;
        public const int OLEUI_IOERR_CCHFILEINVALID = 0;

        /// <summary>
        /// Used both as the length of the file-name buffer and as the cchFile count.
        /// </summary>
        public const int MAX_PATH = 260;
        /// <summary>
        /// SWP_* values are single bits and are combined for SetWindowPos.
        /// </summary>
        public const int SWP_DRAWFRAME = 0x0020;
        public const int SWP_HIDEWINDOW = 0x0080;
        public const int SWP_NOACTIVATE = 0x0010;
        public const int SWP_NOMOVE = 0x0002;
        public const int SWP_NOOWNERZORDER = 0x0200;
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOZORDER = 0x0004;
        public const int SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// Hook signature; a delegate of this type is marshalled as a function pointer in lpfnHook.
        /// </summary>
        public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Edges are stored as left, top, right and bottom, in the Win32 order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(Rectangle r)
            {
                left = r.Left;
                top = r.Top;
                right = r.Right;
                bottom = r.Bottom;
            }

            /// <summary>
            /// Converts a position and size to edges: (10, 20, 100, 50) gives left 10, top 20,
            /// right 110, bottom 70.
            /// </summary>
            public static RECT FromXYWH(int x, int y, int width, int height)
            {
                return new RECT(x, y, x + width, y + height);
            }

            /// <summary>
            /// Width is right minus left and height is bottom minus top, so a RECT from FromXYWH
            /// gives back the size it was built from.
            /// </summary>
            public Size Size
            {
                get { return new Size(right - left, bottom - top); }
            }
        }

        /// <summary>
        /// Values follow declaration order from zero, so OLERENDER_DRAW is 1.
        /// </summary>
        public enum OLERENDER
        {
            OLERENDER_NONE,
            OLERENDER_DRAW,
            OLERENDER_FORMAT,
            OLERENDER_ASIS
        }

        /// <summary>
        /// CharSet.Auto with LPTStr strings must match the CharSet of the OleUIInsertObject import,
        /// so both sides agree on the character width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OLEUIINSERTOBJECT
        {
            /// <summary>
            /// Must hold Marshal.SizeOf of this structure.
            /// </summary>
            public int cbStruct;

            /// DWORD->unsigned int
            public int dwFlags;
            public IntPtr hWndOwner;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszCaption;
            public WndProc lpfnHook;

            /// LPARAM->LONG_PTR
            public IntPtr lCustData;

            /// HINSTANCE->HINSTANCE__*
            public IntPtr hInstance;

            /// LPCTSTR->TCHAR*
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszTemplate;

            /// HRSRC->HRSRC__*
            public IntPtr hResource;

            /// CLSID->_GUID
            public Guid clsid;

            /// LPTSTR->TCHAR*
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszFile;

            /// UINT->unsigned int
            public int cchFile;

            /// UINT->unsigned int
            public int cClsidExclude;

            /// LPCLSID->CLSID*
            public IntPtr lpClsidExclude;

            /// IID->_GUID
            public Guid iid;

            /// DWORD->unsigned int
            public OLERENDER oleRender;

            public IntPtr lpFormatEtc;
            public IOleClientSite lpIOleClientSite;
            public IStorage lpIStorage;

            /// LPVOID->void*
            public IntPtr ppvObj;

            /// SCODE->long
            public int sc;

            /// HGLOBAL->HGLOBAL__*
            public IntPtr hMetaPic;
        }

        /// <summary>
        /// The interface ID requested for the inserted object.
        /// </summary>
        public static readonly Guid IID_IOleObject = new Guid("00000112-0000-0000-C000-000000000046");

        /// <summary>
        /// A zero window handle, passed as hWndInsertAfter; with SWP_NOZORDER that argument has no
        /// effect.
        /// </summary>
        public static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
    }
}
