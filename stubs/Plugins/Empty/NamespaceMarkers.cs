// Stand-in for SDK namespaces the code imports but takes nothing from (Beebyte.Obfuscator, Gamelogic.Extensions,
// Fabric.Analytics, P31RestKit, P31.RestKit, p31.webservice): a `using` needs the namespace to exist, so each holds one
// empty internal type.
namespace Beebyte.Obfuscator { internal class NamespaceMarker { } }
namespace Gamelogic.Extensions { internal class NamespaceMarker { } }
namespace Fabric.Analytics { internal class NamespaceMarker { } }
namespace P31RestKit { internal class NamespaceMarker { } }
namespace P31.RestKit { internal class NamespaceMarker { } }
namespace p31.webservice { internal class NamespaceMarker { } }
