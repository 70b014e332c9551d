/*
 * Hides the checkbox of one tree node by sending the native TVM_SETITEM message to the tree's
 * window. The managed TVITEM is copied into a block of unmanaged memory for the call, and the
 * block is freed afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class TreeViewHelper
    {

        #region Win32 Methods

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        #endregion // Win32 Methods

        #region Win32 Structs

        /// <summary>
        /// Managed mirror of the Win32 TVITEM structure. Its field order must match the native
        /// layout, because StructureToPtr copies it field by field.
        /// </summary>
        public struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        #endregion // Win32 Structs

        #region Win32 Constants

        public const int TVM_SETITEM = TV_FIRST + 63;
        public const int TVIF_STATE = 0x8;
        public const int TVIS_STATEIMAGEMASK = 0xF000;
        public const int TV_FIRST = 0x1100;

        #endregion // Win32 Constants

        public static void RemoveCheckBox(TreeView tree, TreeNode node)
        {
            // The mask limits the change to the state bits under TVIS_STATEIMAGEMASK, and setting
            // them to zero selects no state image, which removes the checkbox. The node should be
            // an item of this tree.
            var tvi = new TVITEM
            {
                hItem = node.Handle,
                mask = TVIF_STATE,
                stateMask = TVIS_STATEIMAGEMASK,
                state = 0
            };

            var ptrTVI = Marshal.AllocHGlobal(Marshal.SizeOf(tvi));
            try
            {
                Marshal.StructureToPtr(tvi, ptrTVI, false);

                SendMessage(tree.Handle, TVM_SETITEM, IntPtr.Zero, ptrTVI);
            }
            finally
            {
                // Runs in finally, so the unmanaged block is released even if the call throws.
                Marshal.FreeHGlobal(ptrTVI);
            }
        }
    }
}
