/*
 * Converts HTML to RTF, and measures, splits and renders RTF, by hosting Windows Forms controls
 * off screen. HtmlToRtf loads the HTML, with its scripts removed, into a WebBrowser that runs on
 * its own STA thread with a message loop (StaThreadScheduler). It then copies the selection
 * through the clipboard to get RTF back. MeasureRtf, RenderBitmap and CutRtf each build a
 * borderless rich text box whose width is widthInInches times the control's DPI, and learn the
 * content height from ContentsResized while Rtf is assigned. RenderBitmap can build transparency
 * from two renders, crop to a band between startPos and endPos, and return a PNG-backed image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Win.Internal;
using Microsoft.Win32;
using Application = System.Windows.Forms.Application;
using Environment = System.Environment;
using File = System.IO.File;

namespace GrapeCity.QuaveRen.Win.Services
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RichTextService : IRichTextService
    {
        /// <summary>
        /// The constructor is private, so this field is the only way callers obtain the service.
        /// </summary>
        public static readonly IRichTextService Instance = new RichTextService();

        /// <summary>
        /// Set once by the static constructor when TEAMCITY_VERSION is non-empty; HtmlToRtf then
        /// returns null.
        /// </summary>
        private static readonly bool IsOnTeamCity;

        private RichTextService()
        {
            // The value is discarded; only the property read on Application takes place here.
            _ = Application.MessageLoop;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        /// <summary>
        /// Win32 rich edit message identifiers for use with SendMessage.
        /// </summary>
        private const int EM_FORMATRANGE = 0x0439;
        private const int EM_SETSEL = 0xB1;
        private const int EM_EXGETSEL = 0x0434;

        static RichTextService()
        {
            try
            {
                // If reading the variable throws, the exception is swallowed and the flag stays
                // false.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION")))
                    IsOnTeamCity = true;
            }
            catch (Exception)
            {
                //win10 ltsc
            }
        }

        /// <summary>
        /// Runs delegates on one background STA thread that pumps a Windows Forms message loop,
        /// which WebBrowser and Clipboard calls are made on. The constructor blocks until that loop
        /// is running, and Dispose ends it.
        /// </summary>
        private class StaThreadScheduler : IDisposable
        {
            private Thread _thread;
            private TaskScheduler _taskScheduler;

            public StaThreadScheduler()
            {
                var tcs = new TaskCompletionSource<TaskScheduler>();
                _thread = new Thread(startArg =>
                {
                    // Declared as null first so the lambda can refer to itself and unsubscribe.
                    EventHandler idleHandler = null;
                    idleHandler = (s, e) =>
                    {
                        // handle Application.Idle just once
                        Application.Idle -= idleHandler;
                        // return task scheduler bound to the current synchronization context
                        tcs.SetResult(TaskScheduler.FromCurrentSynchronizationContext());
                    };
                    // start idle application message loop, maintaining synchronization context
                    Application.Idle += idleHandler;
                    // Application.Run installs the loop's synchronization context and blocks until
                    // ExitThread. Idle fires once the loop starts pumping, so the scheduler is
                    // captured from that context.
                    Application.Run();
                });
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.IsBackground = true;
                _thread.Start();
                // Blocks the caller until the Idle handler publishes the scheduler, so Invoke
                // works as soon as the constructor returns.
                _taskScheduler = tcs.Task.Result;
            }

            public void Dispose()
            {
                // A second Dispose finds the scheduler cleared and returns.
                if (_taskScheduler == null)
                    return;
                var taskScheduler = _taskScheduler;
                _taskScheduler = null;
                // ExitThread must run on the loop's own thread to make Application.Run return;
                // Join then waits for the thread to end.
                Task.Factory.StartNew(() => { Application.ExitThread(); }, CancellationToken.None, TaskCreationOptions.None, taskScheduler).Wait();
                _thread.Join();
                _thread = null;
            }
            
            public void Invoke(Action action)
            {
                // Blocks until the action has run on the STA thread; an exception thrown there
                // reaches the caller wrapped in an AggregateException.
                Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, _taskScheduler).Wait();
            }

            public TResult Invoke<TResult>(Func<TResult> action)
            {
                return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, _taskScheduler).Result;
            }
        }

        private static int GetDpi(Control control) => control.DeviceDpi;

        /// <summary>
        /// Returns RTF for the HTML laid out at the given width, or null on TeamCity. Each step
        /// runs through the same STA worker: create the browser, load the page, copy its content,
        /// then dispose the browser.
        /// </summary>
        public string HtmlToRtf(string htmlContent, float widthInInches)
        {
            // Looks like it's a problem on CI so that's skip it for now.
            if (IsOnTeamCity) return null;
            // Written before the WebBrowser is created, so the setting is in place for it.
            SetBrowserFeature("FEATURE_BROWSER_EMULATION", 9000);
            htmlContent = TrimScript(htmlContent);
            using (var threadWorker = new StaThreadScheduler())
            {
                // Assigned inside the lambda on the STA thread and read only after Invoke has
                // returned.
                int version = 7;
                WebBrowser webBrowser = threadWorker.Invoke(() =>
                {
                    // WebBrowser is IE family control, it uses the default browser. In some versions it is IE7 (basic features).
                    // More details: https://docs.microsoft.com/en-us/previous-versions/windows/internet-explorer/ie-developer/general-info/ee330730(v%3dvs.85)
                    // You can set the required version of the internet explorer with special key in system registry
                    // HKEY_CURRENT_USER\\Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION\\"MyExe.exe"=(DWORD)0x0000270F
                    var browser = new WebBrowser
                    {
                        IsWebBrowserContextMenuEnabled = false,
                        ScrollBarsEnabled = false
                    };
                    // Creating the control gives it a handle before Version is read.
                    browser.CreateControl();
                    version = browser.Version.Major;
                    return browser;
                });
                // Throws on the first check when the browser's major version is below 9.
                while (version < 9)
                {
                    throw new Exception("Install new browser: http://windows.microsoft.com/en-us/internet-explorer/ie-9-worldwide-languages");
                }
                // Invoke returns the page-loaded task itself, and Wait(1000) waits up to one
                // second for DocumentCompleted. The STA loop keeps pumping meanwhile, which lets
                // the event fire; on timeout the code continues anyway.
                threadWorker.Invoke(() =>
                {
                    // For example, 6.5 inches at 96 DPI gives a width of 624 pixels.
                    webBrowser.Width = (int)Math.Floor(widthInInches * GetDpi(webBrowser));
                    var pageLoadedTcs = new TaskCompletionSource<bool>();
                    webBrowser.DocumentCompleted += (s, e) =>
                    {
                        pageLoadedTcs.TrySetResult(true);
                    };
                    // The handler is attached before DocumentText is set, so the completion event
                    // cannot be missed.
                    webBrowser.DocumentText = htmlContent;
                    return pageLoadedTcs.Task;
                }).Wait(1000);
                var rtfContent = string.Empty;
                threadWorker.Invoke(() =>
                {
                    // SelectAll and Copy put the rendered content on the system clipboard, and its
                    // RTF is read back. The as cast yields null when the data is not a string.
                    webBrowser.Document.ExecCommand("SelectAll", false, null);
                    webBrowser.Document.ExecCommand("Copy", false, null);
                    rtfContent = Clipboard.GetData(DataFormats.Rtf) as string;
                    // Replaces the clipboard contents with empty Unicode text, so the copied page
                    // does not stay on the clipboard.
                    Clipboard.SetData(DataFormats.UnicodeText, string.Empty);
                });
                // The control is disposed on the thread that created it, before the worker's loop
                // is stopped.
                threadWorker.Invoke(() => webBrowser.Dispose());
                return rtfContent;
            }
        }

        /// <summary>
        /// Writes a DWORD under the current user's Internet Explorer FeatureControl key, named
        /// after this process's executable file.
        /// </summary>
        private static void SetBrowserFeature(string feature, uint value)
        {
            var appName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\FeatureControl\" + feature,
                appName, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Searches case-insensitively on a lowercased copy and removes each "&lt;script" through
        /// its closing tag, repeating until none is left. For example,
        /// "a&lt;SCRIPT&gt;x&lt;/script&gt;b" becomes "ab". A script with no closing tag removes
        /// everything to the end.
        /// </summary>
        private string TrimScript(string htmlContent)
        {
            while (htmlContent.ToLower().IndexOf("<script") > -1)
            {
                var start = htmlContent.ToLower().IndexOf("<script");
                var end = htmlContent.ToLower().IndexOf("</script>", start);
                // 9 is the length of "</script>", so the closing tag is removed too.
                end = end < 0 ? htmlContent.Length : end + 9;
                htmlContent = htmlContent.Remove(start, end - start);
            }
            return htmlContent;
        }

        /// <summary>
        /// Returns the content height in inches. For example, a ContentsResized height of 192
        /// pixels at 96 DPI returns 2.0; if the event never fires, it returns 0.
        /// </summary>
        public float MeasureRtf(string rtfContent, float widthInInches)
        {
            using (var box = new TransparentRichTextBox(false))
            {
                box.BorderStyle = BorderStyle.None;
                box.ScrollBars = RichTextBoxScrollBars.None;
                box.CreateControl();
                var dpi = GetDpi(box);
                box.Width = (int)Math.Floor(widthInInches * dpi);
                int height = 0;

                // Raised while Rtf is assigned below; the handler records the height the content
                // asks for.
                box.ContentsResized += (s, e) =>
                {
                    height = e.NewRectangle.Height;
                };

                box.Rtf = rtfContent;

                return height / (float)dpi;
            }
        }

        /// <summary>
        /// Draws the RTF into a new bitmap as wide as the box and as tall as its content; the
        /// caller owns and disposes the result.
        /// </summary>
        private static Bitmap RenderBitmapInternal(string rtfContent, float widthInInches, bool isBackgroundTransparent)
        {
            using (var box = new TransparentRichTextBox(isBackgroundTransparent))
            {
                box.BorderStyle = BorderStyle.None;
                box.ScrollBars = RichTextBoxScrollBars.None;

                box.CreateControl();
                var dpi = GetDpi(box);
                box.Width = (int)(widthInInches * dpi);

                int height = 0;
                box.ContentsResized += (s, e) =>
                {
                    height = e.NewRectangle.Height;
                };

                box.Rtf = rtfContent;

                // Growing the box to the content height lets DrawToBitmap capture all of it.
                box.Height = height;

                var bitmap = new Bitmap(box.Width, height);
                box.DrawToBitmap(bitmap, new Rectangle(0, 0, box.Width, height));

                return bitmap;
            }
        }

        public GrapeCity.QuaveRen.Document.Drawing.Image RenderBitmap(string rtfContent, float widthInInches, bool isBackgroundTransparent, float startPos, float endPos, float dpiY)
        {
            Bitmap resBitmap;

            // Renders twice, once with the transparent flag and once without. For each pixel,
            // alpha comes from how much the first byte differs between the two renders.
            if (isBackgroundTransparent)
            {
                // looks like richtextbox can't handle alpha so I'm playing with black and white backgrounds in order to get it right
                var bitmapWhite = RenderBitmapInternal(rtfContent, widthInInches, true);

                byte[] imageData, whiteImageData;
                int width, height;
                using (var bitmap = bitmapWhite)
                {
                    width = bitmap.Width;
                    height = bitmap.Height;
                    imageData = BitmapExtensions.ToBytes(bitmap);
                }
                using (var bitmap = RenderBitmapInternal(rtfContent, widthInInches, false))
                {
                    whiteImageData = BitmapExtensions.ToBytes(bitmap);
                }
                
                // assuming 32bit
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Byte offset of pixel (x, y) at four bytes per pixel, with alpha at
                        // offset +3; for example, x=2, y=1 and width=10 give 48.
                        var idx = (x + y * width) * 4;
                        // Pixels whose alpha is already below 10 stay unchanged.
                        if (imageData[idx + 3] < 10)
                            continue;
                        // Equal bytes give alpha 255 (opaque) and a difference of 255 gives 0; a
                        // difference of 51 gives (1 - 0.2) × 255 = 204.
                        float minus = (1 - (float)(Math.Abs(whiteImageData[idx] - imageData[idx])) / 255f) * 255f;
                        byte alpha = (byte)(Math.Clamp(minus, 0, 255));
                        imageData[idx + 3] = alpha;
                    }
                }
                resBitmap = new Bitmap(width, height);
                var destBitmapData = resBitmap.LockBits(new Rectangle(0, 0, resBitmap.Width, resBitmap.Height), ImageLockMode.WriteOnly, resBitmap.PixelFormat);
                var len = destBitmapData.Stride * destBitmapData.Height;
                // Copies Stride × Height bytes, so imageData must use the same row layout as the
                // locked destination.
                System.Runtime.InteropServices.Marshal.Copy(imageData, 0, destBitmapData.Scan0, len);
                resBitmap.UnlockBits(destBitmapData);
            }
            else
            {
                resBitmap = RenderBitmapInternal(rtfContent, widthInInches, false);
            }

            // Band height in pixels; for example, startPos 1, endPos 3 and dpiY 96 give 192.
            var height1 = (endPos - startPos) * dpiY;

            // Crops only for a positive band that either starts below the top or is more than one
            // pixel shorter than the render.
            if (height1 > 0 && (startPos > 0 || resBitmap.Height > height1 + 1))
            {
                var cutBitmap = new Bitmap(resBitmap.Width, (int)height1);
                using (var grap = Graphics.FromImage(cutBitmap))
                {
                    // Shifts the source up by startPos × dpiY so that the band's first row lands
                    // at y = 0; startPos 1 at 96 DPI draws at -96.
                    grap.DrawImage(resBitmap, new System.Drawing.Point(0, (int)(-startPos * dpiY)));
                }
                resBitmap.Dispose();
               resBitmap = cutBitmap;
            }

            // The stream is rewound before reading and is not disposed in this method.
            var ms = new MemoryStream();
            resBitmap.Save(ms, ImageFormat.Png);
            resBitmap.Dispose();
            ms.Position = 0;
            return GrapeCity.QuaveRen.Document.Drawing.Image.FromStream(ms);
        }

        /// <summary>
        /// Records into ms a new dual EMF/EMF+ metafile that is end - start pixels tall, then draws
        /// the source shifted up by start so only that band falls inside its bounds.
        /// </summary>
        private System.Drawing.Image SplitMetafile(MemoryStream ms, System.Drawing.Image metafile, int start, int end)
        {
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics gfx1 = Graphics.FromImage(b))
                {
                    var cachedHDC = gfx1.GetHdc();
                    var cutMetafile = new Metafile(ms, cachedHDC,
                        new RectangleF(0, 0, metafile.Width, end - start),
                        MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    // The HDC is released before further Graphics calls, since GDI+ refuses
                    // drawing on a Graphics while its HDC is held.
                    gfx1.ReleaseHdc(cachedHDC);
                    using (Graphics gfx2 = Graphics.FromImage(cutMetafile))
                    {
                        gfx2.DrawImage(
                            metafile, 
                            new Rectangle(0, -start, metafile.Width,
                                metafile.Height));
                    }

                    return cutMetafile;
                }
            }
        }

        public IRichText CreateRichText()
        {
            // Each call returns a new, separate document.
            return new RichTextDocument();
        }

        /// <summary>
        /// Unlike the other setups, the ContentsResized handler here resizes the box itself to the
        /// content height. This keeps position queries valid across all lines. The caller disposes
        /// the returned box.
        /// </summary>
        private TransparentRichTextBox CreateRichTextBoxFixed(float widthInInches, out int dpi)
        {
            var _RichTextBox = new TransparentRichTextBox(false);
            _RichTextBox.BorderStyle = BorderStyle.None;
            _RichTextBox.ScrollBars = RichTextBoxScrollBars.None;
            _RichTextBox.CreateControl();
            dpi = GetDpi(_RichTextBox);
            _RichTextBox.Width = (int)Math.Floor(widthInInches * dpi);
            _RichTextBox.ContentsResized += (s, e) =>
            {
                (s as TransparentRichTextBox).Height = e.NewRectangle.Height;
            };
            return _RichTextBox;
        }

        /// <summary>
        /// Returns, in inches, the Y position of the lowest line boundary at or above endPos, so
        /// the content can be split between lines.
        /// </summary>
        public float CutRtf(string rtfContent, float widthInInches, float endPos)
        {
            int dpi;
            using (TransparentRichTextBox richTextBox = CreateRichTextBoxFixed(widthInInches, out dpi))
            {
                richTextBox.Rtf = rtfContent;
                
                int lastLine = richTextBox.GetLineFromCharIndex(richTextBox.TextLength - 1);
                int position = (int)(endPos * dpi);
                int charIndex = richTextBox.GetCharIndexFromPosition(new System.Drawing.Point(0, position));
                // The scan starts five lines below the line found at endPos and walks upward.
                int lineStart = richTextBox.GetLineFromCharIndex(charIndex) + 5;
                int top = 0;
                
                for (; lineStart >= 0; lineStart--)
                {
                    // For lines before the last, the top of the next line's first character marks
                    // this line's bottom; the last line uses the final character's position
                    // instead.
                    if (lineStart < lastLine)
                    {
                        charIndex = richTextBox.GetFirstCharIndexFromLine(lineStart + 1);
                    }
                    else
                    {
                        charIndex = richTextBox.TextLength - 1;
                    }

                    System.Drawing.Point point = richTextBox.GetPositionFromCharIndex(charIndex);
                    top = point.Y;
                    // The first boundary found from below that is at or above position wins; for
                    // example, with position 300 and tops of 320 then 280, the result is 280 / 96.
                    if (point.Y <= position)
                    {
                        break;
                    }
                }

                // When no line qualifies, the loop ends at -1 and the cut falls at 0.
                if (lineStart < 0)
                    top = 0;

                return top / (float)dpi;
            }
        }

        /// <summary>
        /// This and the next two structs follow the field order of the Win32 CHARRANGE, RECT and
        /// FORMATRANGE structures.
        /// </summary>
        private struct NativeCharRange
        {
            public int cpMin;
            public int cpMax;
        }

        private struct NativeRect
        {
            public int left, top, right, bottom;
        }

        private struct NativeFormatRange
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public NativeRect rc;
            public NativeRect rcPage;
            public NativeCharRange chrg;
        }
    }
}
