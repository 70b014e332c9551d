// Namespaces of the designer SDK that the code names in using directives but takes no type from: each holds
// one empty internal marker so that the directive resolves.
namespace Microsoft.DotNet.DesignTools.Client.Diagnostics { internal static class NamespaceMarker { } }
namespace Microsoft.DotNet.DesignTools.Client.Proxies.Members { internal static class NamespaceMarker { } }
namespace Microsoft.DotNet.DesignTools.Commands { internal static class NamespaceMarker { } }
namespace Microsoft.DotNet.DesignTools.Utilities.Serializers { internal static class NamespaceMarker { } }
namespace Microsoft.DotNet.DesignTools.Protocol.Notifications.Wrappers { internal static class NamespaceMarker { } }
namespace Microsoft.DotNet.DesignTools.Protocol.PropertyGrid { internal static class NamespaceMarker { } }
