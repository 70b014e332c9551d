/// <summary>
/// Holds one shared PropertyRegistry and DefaultValues, plus a CommandId taken from that registry
/// under the name "ContainerChanged".
/// </summary>
internal static class VisualRegistry {
	public static readonly PropertyRegistry Registry = new PropertyRegistry();

	public static readonly DefaultValues Defaults = new DefaultValues();

	internal static class ContainerChangedKeys {
		public static CommandId ContainerChangedKey = VisualRegistry.Registry.a("ContainerChanged");
	}
}
