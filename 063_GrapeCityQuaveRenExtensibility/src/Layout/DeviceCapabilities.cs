/*
 * Immutable pair of a support flag and an untyped feature description.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct DeviceCapabilities
	{
		#region Fields
		private readonly bool supported;
		private readonly object supportedFeatureMap;
		#endregion

		#region Constructors

		public DeviceCapabilities(bool supported, object supportedFeatureMap)
		{
			this.supported = supported;
			this.supportedFeatureMap = supportedFeatureMap;
		}
		#endregion
		public bool Supported
		{
			get
			{
				return supported;
			}
		}

		public object Descriptor
		{
			get
			{
				// Returns the supportedFeatureMap object passed in, unchanged; callers need its
				// runtime type to use it.
				return supportedFeatureMap;
			}
		}
	}
}
