/*
 * Wraps a device's answer about one feature as a supported flag plus an untyped descriptor, and
 * adds extension methods that ask a device for its resolution or its device kind, throwing
 * NotSupportedException when the device reports the feature as unsupported.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Holds the descriptor and inform whether the device supports the feature specifed at indexer.
	/// </summary>
	public struct DeviceCapabilities
	{
		private readonly bool supported;
		/// <summary>
		/// Whatever object the device supplies for the feature; its runtime type depends on which
		/// feature was queried, as the casts below rely on.
		/// </summary>
		private readonly object supportedFeatureMap;

		public DeviceCapabilities(bool supported, object supportedFeatureMap)
		{
			this.supported = supported;
			this.supportedFeatureMap = supportedFeatureMap;
		}

		public bool Supported => supported;

		public object Descriptor => supportedFeatureMap;
	}

	/// <summary>
	/// Extension methods for <see cref="T:GrapeCity.QuaveRen.Extensibility.Layout.ITargetDevice" />
	/// </summary>
	public static class ITargetDeviceExtensions
	{
		public static SizeF GetResolution(this ITargetDevice device)
		{
			DeviceCapabilities capabilities = device[Features.FeatureResoluton];
			if (!capabilities.Supported)
			{
				throw new System.NotSupportedException("This device does not support 'Resolution'");
			}
			capabilities = device[Features.FeatureResoluton];
			// Unboxing cast, so a descriptor that is not a SizeF throws InvalidCastException.
			return (SizeF)capabilities.Descriptor;
		}

		public static TargetDeviceKind GetTargetDeviceKind(this ITargetDevice device)
		{
			DeviceCapabilities capabilities = device[Features.TargetDevice];
			if (!capabilities.Supported)
			{
				throw new System.NotSupportedException("This device does not support 'TargetDeviceKind'");
			}
			capabilities = device[Features.TargetDevice];
			return (TargetDeviceKind)capabilities.Descriptor;
		}
	}
}
