/*
 * Builds a matched set of Direct2D and Direct3D 11 objects: a single-threaded Direct2D factory, a
 * Direct3D 11 device, that device's DXGI interface and a Direct2D device built on it. Create first
 * tries the hardware driver and falls back to the WARP driver only when the failure code equals
 * DxgiErrorUnsupported. It returns a fully populated set or null, and its catch turns any
 * exception into null. Dispose releases all four objects; the finalizer path releases nothing.
 */
using System;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.Direct2D;
using Factory1 = GrapeCity.Documents.DX.Direct2D.Factory1;
using D2DDevice = GrapeCity.Documents.DX.Direct2D.Device;
using GrapeCity.Documents.DX.Direct3D11;
using GrapeCity.Documents.DX.DXGI;
using Device1 = GrapeCity.Documents.DX.Direct3D11.Device;
using DXDevice1 = GrapeCity.Documents.DX.DXGI.Device1;
using D3DDeviceContext = GrapeCity.Documents.DX.Direct3D11.DeviceContext;
using FeatureLevel = GrapeCity.Documents.DX.Direct3D11.FeatureLevel;

namespace GrapeCity.Documents.Devices
{
  internal class GraphicsDeviceSet : IDisposable
  {
    /// <summary>
    /// HRESULT code that Create compares against to decide between retrying on WARP and giving up.
    /// </summary>
    private const int DxgiErrorUnsupported = -2005270524;
    private const int D3D11SdkVersion = 7;

    public Factory1 Factory; 
    public Device1 D3dDevice;
    public D2DDevice D2dDevice; 
    public DXDevice1 DxgiDevice;
    /// <summary>
    /// Feature level that the successful CreateDevice call wrote back.
    /// </summary>
    public FeatureLevel Level;

    private GraphicsDeviceSet() { }

    ~GraphicsDeviceSet()
    {
      Release(false);
    }

    /// <summary>
    /// Releases the objects only when disposing is true, so a call from the finalizer returns at
    /// once.
    /// </summary>
    protected void Release(bool disposing)
    {
      if (!disposing) return;
      DXUtil.Dispose(ref D3dDevice);
      DXUtil.Dispose(ref D2dDevice);
      DXUtil.Dispose(ref DxgiDevice);
      DXUtil.Dispose(ref Factory);
    }

    public void Dispose()
    {
      Release(true);
      GC.SuppressFinalize(this);
    }

    public static GraphicsDeviceSet? Create()
    {
      Factory1? d2dFactory = null;
      Device1? d3d11Device = null;
      D2DDevice? d2dDevice = null;
      DXDevice1? dxgiDevice = null;
      FeatureLevel fl = default;
      D3DDeviceContext? context = null;

      try
      {
        d2dFactory = Factory1.Create(FactoryType.SingleThreaded);
        if (!d2dFactory.IsSupported)
          return null;

        // Starts as an empty wrapper; CreateDevice fills in its native pointer.
        d3d11Device = new Device1(IntPtr.Zero);
        HResult hr = D3D11.CreateDevice(null, DriverType.Hardware, IntPtr.Zero,
          DeviceCreationFlags.SingleThreaded | DeviceCreationFlags.BgraSupport, null, 0, D3D11SdkVersion, d3d11Device, ref fl, ref context);
        if (hr != HResult.Ok)
        {
          // Only the unsupported code leads to the WARP retry; any other failure disposes the
          // factory and returns null.
          if (hr.Code != DxgiErrorUnsupported)
          {
            d2dFactory.Dispose();
            return null;
          }

          hr = D3D11.CreateDevice(null, DriverType.Warp, IntPtr.Zero,
            DeviceCreationFlags.SingleThreaded | DeviceCreationFlags.BgraSupport, null, 0, D3D11SdkVersion, d3d11Device, ref fl, ref context);
          if (hr != HResult.Ok)
          {
            d2dFactory.Dispose();
            return null;
          }
        }

        // The immediate context that CreateDevice hands back is not kept; after a successful call
        // it is non-null, which the ! asserts.
        context!.Dispose();

        // The Direct2D device is built from the DXGI interface, so this query must come before
        // CreateDevice.
        dxgiDevice = d3d11Device.QueryInterface<DXDevice1>();
        d2dDevice = d2dFactory.CreateDevice(dxgiDevice);

        return new GraphicsDeviceSet { D2dDevice = d2dDevice, D3dDevice = d3d11Device, DxgiDevice = dxgiDevice, Factory = d2dFactory, Level = fl };
      }
      catch
      {
        // Any exception disposes whatever was already created and yields null rather than
        // propagating.
        DXUtil.Dispose(ref d3d11Device);
        DXUtil.Dispose(ref d2dDevice);
        DXUtil.Dispose(ref dxgiDevice);
        DXUtil.Dispose(ref d2dFactory);
        return null;
      }
    }
  }
}
