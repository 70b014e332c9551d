/*
 * Wraps GDI device-context handles from several sources: a raw window handle kept as is, an HDC
 * borrowed from a Graphics, a DC obtained through GetDC for a window, an HDC for drawing onto an
 * image, and a memory DC compatible with another context. Disposal runs in layers, releasing the
 * borrowed HDC before the Graphics that lent it is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ExternalHandle : DeviceContext {
  public ExternalHandle(IntPtr hWnd) {
    Handle = hWnd;
    // The handle is not owned, so finalization is suppressed and Dispose does nothing.
    GC.SuppressFinalize(this);
  }
  protected override void Dispose(bool disposing) {
  }
}
internal class HdcHandle : DeviceContext {
  private Graphics graph;
  protected Graphics Graphics {
    get {return graph;}
  }
  public HdcHandle(Graphics graph) {
    this.graph = graph;
    Handle = graph.GetHdc();
  }
  protected override void Dispose(bool disposing) {
    if (graph != null) {
      try {
        // Exceptions are swallowed so the finally block still clears the handle and field.
        this.graph.ReleaseHdc(Handle);
      } catch {
      } finally {
        this.Handle = IntPtr.Zero;
        this.graph = null;
      }
    }
    base.Dispose(disposing);
  }

}

internal class NativeHandle2 : DeviceContext {
  private IntPtr hWnd;
  public NativeHandle2(IntPtr hWnd) {
    this.Handle = NativeMethods.GetDC(hWnd);
    this.hWnd = hWnd;
  }
}

internal class ControlHandle : NativeHandle2 {
  public ControlHandle(Control control) : base(control.Handle) {}
}

internal sealed class NullHandle : NativeHandle2 {
  public NullHandle() : base(IntPtr.Zero) {}
}
internal class ImageCanvas : HdcHandle {

  private Image image;
  internal new Image Graphics {
    get {return image;}
  }
  public ImageCanvas(Image image) : base(System.Drawing.Graphics.FromImage(image)) {
    this.image = image;
  }

  protected override void Dispose (bool disposing) {
    // Captured before base.Dispose nulls the field, so it can still be disposed afterwards.
    Graphics graph = base.Graphics;
    base.Dispose(disposing);
    if (disposing) {
      if (graph != null) {
        graph.Dispose();
      }
      if (image != null) {
        image = null;
      }
    }
  }

}
internal sealed class ScratchCanvas : ImageCanvas {
  public ScratchCanvas() : base(new Bitmap(1, 1)) {
  }
  protected override void Dispose (bool disposing) {
    // This Graphics returns the image and is read before base.Dispose nulls it.
    Image image = this.Graphics;
    base.Dispose(disposing);
    if (disposing && image != null) {
      image.Dispose();
    }
  }
}
internal class DuplicatedHandle : DeviceContext {
  public DuplicatedHandle(DeviceContext gdiObject) {
    Handle = NativeMethods.CreateCompatibleDC(gdiObject.Handle);
  }
}
