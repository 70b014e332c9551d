/*
 * Declares managed counterparts of Win32 structures for interop calls. RECT converts to and from
 * System.Drawing.Rectangle, and TRACKMOUSEEVENT fills in its own size and hover time when
 * constructed. PIXELFORMATDESCRIPTOR renders its fields and flag bits as text for inspection.
 * NCCALCSIZE_PARAMS nests three RECT values and a WINDOWPOS. The structs carry no layout
 * attribute, but C# structs default to sequential layout, so their fields marshal in declared
 * order, and that order must match the native one.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Win32
{
    internal static class WinStructs
    {
        /// <summary>
        /// Holds edges rather than a size: right and bottom are exclusive, the same convention as
        /// Rectangle.Right and Rectangle.Bottom, so neither conversion needs an off-by-one
        /// adjustment.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Copies the four edges directly; a Rectangle at X=10, Y=20 with Width=30 and
            /// Height=40 becomes left=10, top=20, right=40, bottom=60.
            /// </summary>
            public static RECT FromRectangle(System.Drawing.Rectangle rect)
            {
                return new RECT
                {
                    left = rect.Left,
                    top = rect.Top,
                    right = rect.Right,
                    bottom = rect.Bottom
                };
            }

            public static System.Drawing.Rectangle ToRectangle(RECT rect)
            {
                // Width and height are recovered as differences of the edges, so the earlier
                // example maps back to 10, 20, 30, 40; a RECT whose right lies left of its left
                // yields a negative width.
                var result = new System.Drawing.Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
                return result;
            }
        }

        /// <summary>
        /// Declared as a class with sequential layout, so it is marshalled to native code as a
        /// pointer without needing a ref modifier.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class TRACKMOUSEEVENT
        {
            public int cbSize;

            public int dwFlags;

            public IntPtr hwndTrack;

            public int dwHoverTime;

            public TRACKMOUSEEVENT() {
                // Native code checks cbSize against the structure size, so it is measured with
                // Marshal.SizeOf. That measurement accounts for the pointer-sized hwndTrack
                // differing between 32- and 64-bit processes.
                cbSize = Marshal.SizeOf(typeof(TRACKMOUSEEVENT));
                // Hover timeout in milliseconds; dwFlags and hwndTrack stay zero and have to be
                // set by the caller before use.
                dwHoverTime = 100;
            }
        }

        /// <summary>
        /// Field order and widths follow the native pixel format descriptor exactly; reordering a
        /// field or changing its type shifts every later field.
        /// </summary>
        public struct PIXELFORMATDESCRIPTOR
        {
            public ushort nSize;
            public ushort nVersion;
            public uint dwFlags;
            public byte iPixelType;
            public byte cColorBits;
            public byte cRedBits;
            public byte cRedShift;
            public byte cGreenBits;
            public byte cGreenShift;
            public byte cBlueBits;
            public byte cBlueShift;
            public byte cAlphaBits;
            public byte cAlphaShift;
            public byte cAccumBits;
            public byte cAccumRedBits;
            public byte cAccumGreenBits;
            public byte cAccumBlueBits;
            public byte cAccumAlphaBits;
            public byte cDepthBits;
            public byte cStencilBits;
            public byte cAuxBuffers;
            public byte iLayerType;
            public byte bReserved;
            public uint dwLayerMask;
            public uint dwVisibleMask;
            public uint dwDamageMask;

            /// <summary>
            /// Builds a single-line dump of every field, then appends a label for the pixel type
            /// and one name for each recognised flag bit.
            /// </summary>
            override public string ToString()
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("{nSize=");
                builder.Append(nSize.ToString());
                builder.Append(",nVersion=");
                builder.Append(nVersion.ToString());
                builder.Append(",dwFlags=0x");
                // Hex with at least four digits, so dwFlags 0x25 prints as 0x0025.
                builder.Append(dwFlags.ToString("x4"));
                builder.Append(",iPixelType=");
                builder.Append(iPixelType.ToString());
                builder.Append(",cColorBits=");
                builder.Append(cColorBits.ToString());
                builder.Append(",cRedBits=");
                builder.Append(cRedBits.ToString());
                builder.Append(",cRedShift=");
                builder.Append(cRedShift.ToString());
                builder.Append(",cGreenBits=");
                builder.Append(cGreenBits.ToString());
                builder.Append(",cGreenShift=");
                builder.Append(cGreenShift.ToString());
                builder.Append(",cBlueBits=");
                builder.Append(cBlueBits.ToString());
                builder.Append(",cBlueShift=");
                builder.Append(cBlueShift.ToString());
                builder.Append(",cAlphaBits=");
                builder.Append(cAlphaBits.ToString());
                builder.Append(",cAlphaShift=");
                builder.Append(cAlphaShift.ToString());
                builder.Append(",cAccumBits=");
                builder.Append(cAccumBits.ToString());
                builder.Append(",cAccumRedBits=");
                builder.Append(cAccumRedBits.ToString());
                builder.Append(",cAccumGreenBits=");
                builder.Append(cAccumGreenBits.ToString());
                builder.Append(",cAccumBlueBits=");
                builder.Append(cAccumBlueBits.ToString());
                builder.Append(",cAccumAlphaBits=");
                builder.Append(cAccumAlphaBits.ToString());
                builder.Append(",cDepthBits=");
                builder.Append(cDepthBits.ToString());
                builder.Append(",cStencilBits=");
                builder.Append(cStencilBits.ToString());
                builder.Append(",cAuxBuffers=");
                builder.Append(cAuxBuffers.ToString());
                builder.Append(",iLayerType=");
                builder.Append(iLayerType.ToString());
                builder.Append(",bReserved=");
                builder.Append(bReserved.ToString());
                builder.Append(",dwLayerMask=");
                builder.Append(dwLayerMask.ToString());
                builder.Append(",dwVisibleMask=");
                builder.Append(dwVisibleMask.ToString());
                builder.Append(",dwDamageMask=");
                builder.Append(dwDamageMask.ToString());
                // Only zero counts as RGBA; any other value prints TYPE_COLORINDEX.
                builder.Append(iPixelType == 0 ? ",TYPE_RGBA" : ",TYPE_COLORINDEX");
                // Each test checks one bit and appends its name or nothing; for dwFlags 0x25 the
                // tail reads ,DOUBLEBUFFER,DRAW_TO_WINDOW,SUPPORT_OPENGL. Bits above 0x2000 print
                // no name.
                builder.Append((dwFlags & 0x0001u) != 0 ? ",DOUBLEBUFFER" : "");
                builder.Append((dwFlags & 0x0002u) != 0 ? ",STEREO" : "");
                builder.Append((dwFlags & 0x0004u) != 0 ? ",DRAW_TO_WINDOW" : "");
                builder.Append((dwFlags & 0x0008u) != 0 ? ",DRAW_TO_BITMAP" : "");
                builder.Append((dwFlags & 0x0010u) != 0 ? ",SUPPORT_GDI" : "");
                builder.Append((dwFlags & 0x0020u) != 0 ? ",SUPPORT_OPENGL" : "");
                builder.Append((dwFlags & 0x0040u) != 0 ? ",GENERIC_FORMAT" : "");
                builder.Append((dwFlags & 0x0080u) != 0 ? ",NEED_PALETTE" : "");
                builder.Append((dwFlags & 0x0100u) != 0 ? ",NEED_SYSTEM_PALETTE" : "");
                builder.Append((dwFlags & 0x0200u) != 0 ? ",SWAP_EXCHANGE" : "");
                builder.Append((dwFlags & 0x0400u) != 0 ? ",SWAP_COPY" : "");
                builder.Append((dwFlags & 0x0800u) != 0 ? ",SWAP_LAYER_BUFFERS" : "");
                builder.Append((dwFlags & 0x1000u) != 0 ? ",GENERIC_ACCELERATED" : "");
                builder.Append((dwFlags & 0x2000u) != 0 ? ",SUPPORT_DIRECTDRAW" : "");
                builder.Append("}");

                return builder.ToString();
            }
        }

        /// <summary>
        /// Three rectangles followed by a WINDOWPOS held inline, marshalled in that order.
        /// </summary>
        public struct NCCALCSIZE_PARAMS
        {
            public RECT rectModified;
            public RECT rectBeforeMove;
            public RECT rectClientBeforeMove;
            public WINDOWPOS lpPos;
        }

        /// <summary>
        /// Fields mirror the arguments of USER32.SetWindowPos: window, z-order neighbour, position,
        /// size and flag bits.
        /// </summary>
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public uint flags;
        }
    }
}
