using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The Win32 calls (gdi32, user32, imm32, kernel32, uxtheme) and constants that the framework's drawing
/// targets, fonts, caret, IME, gestures, hooks and popups make, on the structures of NativeTypes.
/// </summary>
internal static partial class NativeMethods
{
    public const byte AC_BLEND__SRC_OVER = 0x00;
    public const byte AC_SRC_ALPHA = 0x01;
    public const int GRADIENT_FILL_TRIANGLE = 0x02;
    public const int HORZRES = 8;
    public const int HORZSIZE = 4;
    public const int LOGPIXELSX = 88;
    public const int LOGPIXELSY = 90;
    public const int NULLREGION = 1;
    public const int WINDING = 2;
    public const int RGN_AND = 1;
    public const int RGN_COPY = 5;
    public const int RGN_DIFF = 4;
    public const int RGN_OR = 2;
    public const int RGN_XOR = 3;
    public const int VERTRES = 10;
    public const int VERTSIZE = 6;
    public const int WM_SETFOCUS = 0x0007;
    public const int WM_KILLFOCUS = 0x0008;
    public const int WM_MOUSEACTIVATE = 0x0021;
    public const int WM_NCLBUTTONDOWN = 0x00A1;
    public const int WM_LBUTTONDOWN = 0x0201;

    /// <summary>The low 32 bits of a message parameter (an int posted as WParam/LParam; 094's auto-complete and list controller read them).</summary>
    public static int LoIntPtrToInt(IntPtr n) => unchecked((int)(long)n);

    [DllImport("msimg32.dll")]
    public static extern bool AlphaBlend(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, int widthSource, int heightSource, NativeTypes.BlendFunction blend);
    [DllImport("gdi32.dll")]
    public static extern bool AngleArc(IntPtr hdc, int x, int y, uint radius, float startAngle, float sweepAngle);
    [DllImport("gdi32.dll")]
    public static extern bool Arc(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
    [DllImport("uxtheme.dll")]
    public static extern bool BeginPanningFeedback(IntPtr hwnd);
    [DllImport("gdi32.dll")]
    public static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, uint rop);
    [DllImport("uxtheme.dll")]
    public static extern int BufferedPaintInit();
    [DllImport("uxtheme.dll")]
    public static extern int BufferedPaintUnInit();
    [DllImport("user32.dll")]
    public static extern int CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);
    [DllImport("gdi32.dll")]
    public static extern bool Chord(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
    [DllImport("gdi32.dll")]
    public static extern int CombineRgn(IntPtr destination, IntPtr source1, IntPtr source2, int mode);
    [DllImport("user32.dll")]
    public static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref NativeTypes.NativeRect scroll, ref NativeTypes.NativeRect clip, IntPtr updateRegion, IntPtr updateRect, int flags);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreatePolygonRgn(NativeTypes.NativePoint[] points, int count, int fillMode);
    [DllImport("gdi32.dll")]
    public static extern int GetRegionData(IntPtr region, int count, byte[] data);
    [DllImport("gdi32.dll")]
    public static extern bool SetRectRgn(IntPtr region, int left, int top, int right, int bottom);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateBitmap(int width, int height, int planes, int bitsPerPixel, byte[] bits);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateBrushIndirect(ref NativeTypes.LogBrush logBrush);
    [DllImport("user32.dll")]
    public static extern bool CreateCaret(IntPtr hWnd, IntPtr bitmap, int width, int height);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr CreateFontIndirect(ref NativeTypes.LOGFONT logFont);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreatePen(int style, int width, int color);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse);
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateSolidBrush(int color);
    [DllImport("gdi32.dll")]
    public static extern bool DPtoLP(IntPtr hdc, [In, Out] NativeTypes.NativePoint[] points, int count);
    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr gdiObject);
    [DllImport("user32.dll")]
    public static extern bool DestroyCaret();
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern int DrawText(IntPtr hdc, string text, int count, ref NativeTypes.NativeRect rect, int format);
    [DllImport("gdi32.dll")]
    public static extern bool Ellipse(IntPtr hdc, int left, int top, int right, int bottom);
    [DllImport("uxtheme.dll")]
    public static extern bool EndPanningFeedback(IntPtr hwnd, bool animateBack);
    [DllImport("gdi32.dll")]
    public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);
    [DllImport("gdi32.dll")]
    public static extern IntPtr ExtCreatePen(int style, int width, ref NativeTypes.LogBrush logBrush, int styleCount, int[] styles);
    [DllImport("gdi32.dll")]
    public static extern int ExtSelectClipRgn(IntPtr hdc, IntPtr region, int mode);
    [DllImport("user32.dll")]
    public static extern int FillRect(IntPtr hdc, ref NativeTypes.NativeRect rect, IntPtr brush);
    [DllImport("gdi32.dll")]
    public static extern bool FillRgn(IntPtr hdc, IntPtr region, IntPtr brush);
    [DllImport("gdi32.dll")]
    public static extern int FrameRgn(IntPtr hdc, IntPtr region, IntPtr brush, int width, int height);
    [DllImport("gdi32.dll")]
    public static extern int GetArcDirection(IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern int GetBkColor(IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern int GetBkMode(IntPtr hdc);
    [DllImport("user32.dll")]
    public static extern IntPtr GetCapture();
    [DllImport("user32.dll")]
    public static extern uint GetCaretBlinkTime();
    [DllImport("user32.dll")]
    public static extern bool GetCaretPos(ref NativeTypes.NativePoint point);
    [DllImport("gdi32.dll")]
    public static extern int GetClipBox(IntPtr hdc, ref NativeTypes.NativeRect rect);
    [DllImport("gdi32.dll")]
    public static extern int GetClipRgn(IntPtr hdc, IntPtr region);
    [DllImport("kernel32.dll")]
    public static extern int GetCurrentThreadId();
    [DllImport("user32.dll")]
    public static extern IntPtr GetDC(IntPtr hWnd);
    [DllImport("gdi32.dll")]
    public static extern int GetDeviceCaps(IntPtr hdc, int index);
    [DllImport("user32.dll")]
    public static extern bool GetGestureInfo(IntPtr gestureInfo, ref NativeTypes.NativeGestureInfo info);
    [DllImport("gdi32.dll")]
    public static extern int GetGraphicsMode(IntPtr hdc);
    [DllImport("user32.dll")]
    public static extern int GetKeyboardLayout(int threadId);
    [DllImport("gdi32.dll")]
    public static extern int GetMapMode(IntPtr hdc);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern int GetObject(IntPtr gdiObject, int size, ref NativeTypes.LOGFONT logFont);
    [DllImport("gdi32.dll")]
    public static extern int GetPixel(IntPtr hdc, int x, int y);
    [DllImport("gdi32.dll")]
    public static extern int GetROP2(IntPtr hdc);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern int GetTabbedTextExtent(IntPtr hdc, string text, int count, int tabPositions, int[] tabStopPositions);
    [DllImport("gdi32.dll")]
    public static extern int GetTextAlign(IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern int GetTextCharacterExtra(IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern int GetTextColor(IntPtr hdc);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern bool GetTextExtentExPoint(IntPtr hdc, string text, int count, int maxExtent, ref int fit, int[] extents, ref NativeTypes.NativeSize size);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int count, ref NativeTypes.NativeSize size);
    [DllImport("gdi32.dll", CharSet = CharSet.Ansi)]
    public static extern bool GetTextMetrics(IntPtr hdc, ref NativeTypes.NativeTextMetric metric);
    [DllImport("gdi32.dll")]
    public static extern bool GetViewportExtEx(IntPtr hdc, out NativeTypes.NativeSize size);
    [DllImport("gdi32.dll")]
    public static extern bool GetViewportOrgEx(IntPtr hdc, ref NativeTypes.NativePoint point);
    [DllImport("user32.dll")]
    public static extern IntPtr GetWindow(IntPtr hWnd, int command);
    [DllImport("user32.dll")]
    public static extern bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int width, int height, WindowPosFlags flags);
    [DllImport("user32.dll")]
    public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);
    [DllImport("user32.dll")]
    public static extern IntPtr GetParent(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern int GetDlgCtrlID(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern bool GetClientRect(IntPtr hWnd, ref WindowRect rect);
    public delegate bool EnumWindowsCallback(IntPtr hWnd, int lParam);
    [DllImport("user32.dll")]
    public static extern bool EnumChildWindows(IntPtr parent, EnumWindowsCallback callback, int lParam);
    [DllImport("gdi32.dll")]
    public static extern bool GetWindowExtEx(IntPtr hdc, out NativeTypes.NativeSize size);
    [DllImport("gdi32.dll")]
    public static extern bool GetWindowOrgEx(IntPtr hdc, ref NativeTypes.NativePoint point);
    [DllImport("gdi32.dll")]
    public static extern bool GetWorldTransform(IntPtr hdc, ref NativeTypes.NativeTransform transform);
    [DllImport("msimg32.dll")]
    public static extern bool GradientFill(IntPtr hdc, NativeTypes.NativeVertex[] vertices, int vertexCount, NativeTypes.NativeGradientRect[] mesh, int meshCount, int mode);
    [DllImport("msimg32.dll")]
    public static extern bool GradientFill(IntPtr hdc, NativeTypes.NativeVertex[] vertices, int vertexCount, NativeTypes.NativeGradientTriangle[] mesh, int meshCount, int mode);
    [DllImport("user32.dll")]
    public static extern bool HideCaret(IntPtr hWnd);
    [DllImport("imm32.dll")]
    public static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr context);
    [DllImport("imm32.dll")]
    public static extern IntPtr ImmCreateContext();
    [DllImport("imm32.dll")]
    public static extern bool ImmDestroyContext(IntPtr context);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern int ImmGetCandidateList(IntPtr context, int index, IntPtr candidateList, int bufferLength);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern int ImmGetCandidateListCount(IntPtr context, IntPtr listCount);
    [DllImport("imm32.dll")]
    public static extern bool ImmGetCandidateWindow(IntPtr context, int index, ref NativeTypes.CANDIDATEFORM form);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern bool ImmGetCompositionFont(IntPtr context, ref NativeTypes.LOGFONT font);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern int ImmGetCompositionString(IntPtr context, int index, string buffer, int bufferLength);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern int ImmGetCompositionString(IntPtr context, int index, IntPtr buffer, int bufferLength);
    [DllImport("imm32.dll")]
    public static extern bool ImmGetCompositionWindow(IntPtr context, ref NativeTypes.COMPOSITIONFORM form);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern int ImmGetConversionList(int keyboardLayout, IntPtr context, string source, IntPtr destination, int bufferLength, int flag);
    [DllImport("imm32.dll")]
    public static extern bool ImmGetConversionStatus(IntPtr context, ref int conversion, ref int sentence);
    [DllImport("imm32.dll")]
    public static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);
    [DllImport("imm32.dll")]
    public static extern bool ImmGetOpenStatus(IntPtr context);
    [DllImport("imm32.dll")]
    public static extern int ImmGetProperty(IntPtr keyboardLayout, int index);
    [DllImport("imm32.dll")]
    public static extern bool ImmGetStatusWindowPos(IntPtr context, ref NativeTypes.NativePoint point);
    [DllImport("imm32.dll")]
    public static extern bool ImmNotifyIME(IntPtr context, int action, int index, int value);
    [DllImport("imm32.dll")]
    public static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr context);
    [DllImport("imm32.dll")]
    public static extern bool ImmSetCandidateWindow(IntPtr context, ref NativeTypes.CANDIDATEFORM form);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern bool ImmSetCompositionFont(IntPtr context, ref NativeTypes.LOGFONT font);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern bool ImmSetCompositionString(IntPtr context, int index, string composition, int compositionLength, string reading, int readingLength);
    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    public static extern bool ImmSetCompositionString(IntPtr context, int index, IntPtr composition, int compositionLength, IntPtr reading, int readingLength);
    [DllImport("imm32.dll")]
    public static extern bool ImmSetCompositionWindow(IntPtr context, ref NativeTypes.COMPOSITIONFORM form);
    [DllImport("imm32.dll")]
    public static extern bool ImmSetConversionStatus(IntPtr context, int conversion, int sentence);
    [DllImport("imm32.dll")]
    public static extern bool ImmSetOpenStatus(IntPtr context, bool open);
    [DllImport("imm32.dll")]
    public static extern bool ImmSetStatusWindowPos(IntPtr context, ref NativeTypes.NativePoint point);
    [DllImport("imm32.dll")]
    public static extern bool ImmSimulateHotKey(IntPtr hWnd, int hotKey);
    [DllImport("gdi32.dll")]
    public static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);
    [DllImport("user32.dll")]
    public static extern bool InvertRect(IntPtr hdc, ref NativeTypes.NativeRect rect);
    [DllImport("gdi32.dll")]
    public static extern bool InvertRgn(IntPtr hdc, IntPtr region);
    [DllImport("user32.dll")]
    public static extern bool IsWindow(IntPtr hWnd);
    [DllImport("gdi32.dll")]
    public static extern bool LPtoDP(IntPtr hdc, [In, Out] NativeTypes.NativePoint[] points, int count);
    [DllImport("gdi32.dll")]
    public static extern bool LineTo(IntPtr hdc, int x, int y);
    [DllImport("gdi32.dll")]
    public static extern bool MoveToEx(IntPtr hdc, int x, int y, out NativeTypes.NativePoint point);
    [DllImport("gdi32.dll")]
    public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr point);
    [DllImport("gdi32.dll")]
    public static extern int OffsetClipRgn(IntPtr hdc, int dx, int dy);
    [DllImport("gdi32.dll")]
    public static extern bool OffsetViewportOrgEx(IntPtr hdc, int dx, int dy, IntPtr point);
    [DllImport("gdi32.dll")]
    public static extern bool OffsetWindowOrgEx(IntPtr hdc, int dx, int dy, IntPtr point);
    [DllImport("gdi32.dll")]
    public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, int rop);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool PeekMessage(ref NativeTypes.MessageBuffer msg, IntPtr hWnd, int filterMin, int filterMax, int remove);
    [DllImport("gdi32.dll")]
    public static extern bool Pie(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
    [DllImport("gdi32.dll")]
    public static extern bool PolyBezier(IntPtr hdc, NativeTypes.NativePoint[] points, int count);
    [DllImport("gdi32.dll")]
    public static extern bool Polygon(IntPtr hdc, NativeTypes.NativePoint[] points, int count);
    [DllImport("gdi32.dll")]
    public static extern bool Polyline(IntPtr hdc, NativeTypes.NativePoint[] points, int count);
    [DllImport("user32.dll")]
    public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    [DllImport("user32.dll")]
    public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    [DllImport("gdi32.dll")]
    public static extern int Rectangle(IntPtr hdc, int left, int top, int right, int bottom);
    [DllImport("user32.dll")]
    public static extern bool ReleaseCapture();
    [DllImport("user32.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern bool RestoreDC(IntPtr hdc, int savedDC);
    [DllImport("gdi32.dll")]
    public static extern bool RoundRect(IntPtr hdc, int left, int top, int right, int bottom, int width, int height);
    [DllImport("gdi32.dll")]
    public static extern int SaveDC(IntPtr hdc);
    [DllImport("gdi32.dll")]
    public static extern bool ScaleViewportExtEx(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, IntPtr size);
    [DllImport("gdi32.dll")]
    public static extern bool ScaleWindowExtEx(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, IntPtr size);
    [DllImport("gdi32.dll")]
    public static extern int SelectClipRgn(IntPtr hdc, IntPtr region);
    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);
    [DllImport("user32.dll")]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll")]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    [DllImport("gdi32.dll")]
    public static extern int SetArcDirection(IntPtr hdc, int direction);
    [DllImport("gdi32.dll")]
    public static extern int SetBkColor(IntPtr hdc, int color);
    [DllImport("gdi32.dll")]
    public static extern int SetBkMode(IntPtr hdc, int mode);
    [DllImport("user32.dll")]
    public static extern IntPtr SetCapture(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern bool SetCaretBlinkTime(uint milliseconds);
    [DllImport("user32.dll")]
    public static extern bool SetCaretPos(int x, int y);
    [DllImport("user32.dll")]
    public static extern IntPtr SetFocus(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern bool SetGestureConfig(IntPtr hWnd, uint reserved, uint count, NativeTypes.NativeGestureConfig[] configs, uint size);
    [DllImport("gdi32.dll")]
    public static extern int SetGraphicsMode(IntPtr hdc, int mode);
    [DllImport("gdi32.dll")]
    public static extern int SetMapMode(IntPtr hdc, int mode);
    [DllImport("gdi32.dll")]
    public static extern bool SetPixelV(IntPtr hdc, int x, int y, int color);
    [DllImport("gdi32.dll")]
    public static extern int SetROP2(IntPtr hdc, int mode);
    [DllImport("gdi32.dll")]
    public static extern int SetTextAlign(IntPtr hdc, int mode);
    [DllImport("gdi32.dll")]
    public static extern int SetTextCharacterExtra(IntPtr hdc, int extra);
    [DllImport("gdi32.dll")]
    public static extern int SetTextColor(IntPtr hdc, int color);
    [DllImport("gdi32.dll")]
    public static extern bool SetTextJustification(IntPtr hdc, int breakExtra, int breakCount);
    [DllImport("gdi32.dll")]
    public static extern bool SetViewportExtEx(IntPtr hdc, int x, int y, out NativeTypes.NativeSize size);
    [DllImport("gdi32.dll")]
    public static extern bool SetViewportOrgEx(IntPtr hdc, int x, int y, IntPtr point);
    [DllImport("gdi32.dll")]
    public static extern bool SetWindowExtEx(IntPtr hdc, int x, int y, out NativeTypes.NativeSize size);
    [DllImport("gdi32.dll")]
    public static extern bool SetWindowOrgEx(IntPtr hdc, int x, int y, IntPtr point);
    [DllImport("user32.dll")]
    public static extern int SetWindowRgn(IntPtr hWnd, IntPtr region, bool redraw);
    [DllImport("gdi32.dll")]
    public static extern bool SetWorldTransform(IntPtr hdc, ref NativeTypes.NativeTransform transform);
    [DllImport("user32.dll")]
    public static extern bool ShowCaret(IntPtr hWnd);
    [DllImport("gdi32.dll")]
    public static extern bool StretchBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, int widthSource, int heightSource, uint rop);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern int TabbedTextOut(IntPtr hdc, int x, int y, string text, int count, int tabPositions, int[] tabStopPositions, int tabOrigin);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    public static extern bool TextOut(IntPtr hdc, int x, int y, string text, int count);
    [DllImport("user32.dll")]
    public static extern bool UnhookWindowsHookEx(IntPtr hook);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr SetWindowsHookEx(GrapeCity.Framework.Views.HookType hookType, GrapeCity.Framework.Views.km hookProc, IntPtr module, int threadId);
    [DllImport("uxtheme.dll")]
    public static extern bool UpdatePanningFeedback(IntPtr hwnd, int overpanX, int overpanY, bool inInertia);
}
