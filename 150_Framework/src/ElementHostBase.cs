/*
 * Base class for element hosts whose frame, built by CreateFrame for the hosted element, is a
 * CaptureReleaseContainer. CanActivate is true only while a frame exists and has focus. A subclass
 * that overrides CreateFrame also drops the capture handling below.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Windows;

internal abstract class ElementHostBase : FrameElementHost
{
    
    public ElementHostBase(IElement element) : base(element)
    {
    }

    public bool CanActivate
    {
        get { return this.HasFrame && this.Frame.HasFocus; }
    }
    
    protected override FrameElementContainer CreateFrame()
    {
        return new ElementHostBase.CaptureReleaseContainer(this.Element);
    }

    internal class CaptureReleaseContainer : FrameElementContainer
    {
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONUP = 0x0208;

        public CaptureReleaseContainer(IElement element)
            : base(element)
        {

        }
        
        protected override void WndProc(ref Message m)
        {
            // The base handling runs first, so the control sees the button release before capture
            // is dropped. After that, mouse input is no longer routed to this window just because
            // it held capture.
            base.WndProc(ref m);
            if (m.Msg == WM_LBUTTONUP || m.Msg == WM_RBUTTONUP || m.Msg == WM_MBUTTONUP)
            {
                if (this.Capture)
                {
                    this.Capture = false;
                }
            }
        }
    }
}
