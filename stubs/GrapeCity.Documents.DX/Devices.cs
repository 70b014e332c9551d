// Stand-in for the Direct2D, Direct3D 11 and DXGI device part of the GrapeCity.Documents.DX wrapper
// (Windows graphics devices), which can't be had here. Written from the caller in 060
// (GraphicsDeviceSet): the Direct2D factory is there (its software render targets draw with GDI+,
// see Direct2D.cs), but there is no Direct3D device on this machine, so device creation fails as
// DXGI fails without a device.
using System;

namespace GrapeCity.Documents.DX
{
    /// <summary>A COM result code.</summary>
    public struct HResult : IEquatable<HResult>
    {
        public static readonly HResult Ok = new HResult(0);
        public static readonly HResult NotImplemented = new HResult(unchecked((int)0x80004001));

        public HResult(int code) { Code = code; }

        public int Code { get; }

        public bool Equals(HResult other) => Code == other.Code;
        public override bool Equals(object obj) => obj is HResult other && Equals(other);
        public override int GetHashCode() => Code;
        public static bool operator ==(HResult a, HResult b) => a.Code == b.Code;
        public static bool operator !=(HResult a, HResult b) => a.Code != b.Code;
    }
}

namespace GrapeCity.Documents.DX.DXGI
{
    public class Adapter : ComObject { }

    public class Device1 : ComObject { }
}

namespace GrapeCity.Documents.DX.Direct3D11
{
    public enum DriverType { Unknown, Hardware, Reference, Null, Software, Warp }

    [Flags]
    public enum DeviceCreationFlags { None = 0, SingleThreaded = 0x1, Debug = 0x2, BgraSupport = 0x20 }

    public enum FeatureLevel { Level_9_1 = 0x9100, Level_10_0 = 0xA000, Level_11_0 = 0xB000 }

    public class DeviceContext : ComObject { }

    public class Device : ComObject
    {
        public Device(IntPtr nativePointer) { }

        /// <summary>No device is ever created here, so it has no other interface to give.</summary>
        public T QueryInterface<T>() where T : ComObject => throw new NotSupportedException("No Direct3D device on this machine.");
    }

    public static class D3D11
    {
        const int DxgiErrorUnsupported = unchecked((int)0x887A0004);

        /// <summary>Fails for every driver type: no Direct3D device on this machine.</summary>
        public static HResult CreateDevice(DXGI.Adapter adapter, DriverType driverType, IntPtr software, DeviceCreationFlags flags,
            FeatureLevel[] featureLevels, int featureLevelCount, int sdkVersion, Device device, ref FeatureLevel featureLevel, ref DeviceContext immediateContext)
            => new HResult(DxgiErrorUnsupported);
    }
}

namespace GrapeCity.Documents.DX.Direct2D
{
    public enum FactoryType { SingleThreaded, MultiThreaded }

    public class Device : ComObject { }

    public partial class Factory1 : ComObject
    {
        public static Factory1 Create(FactoryType type) => new Factory1();

        /// <summary>True: the factory and its software render targets are there.</summary>
        public bool IsSupported => true;

        public Device CreateDevice(DXGI.Device1 dxgiDevice) => throw new NotSupportedException("No Direct2D on this machine.");
    }
}
