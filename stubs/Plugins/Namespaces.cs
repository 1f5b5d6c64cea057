// Stand-in: namespaces of third-party and studio plugins that src only imports (Mega, DeepThought.Media,
// DeepThought.Media.Util, DeepThought.Resources, DataHandling, GameDataTypes). Nothing in them is used.
namespace Mega { internal class MegaNamespace { } }
namespace DeepThought.Media { internal class MediaNamespace { } }
namespace DeepThought.Media.Util { internal class MediaUtilNamespace { } }
namespace DeepThought.Resources { internal class ResourcesNamespace { } }
namespace DataHandling { internal class DataHandlingNamespace { } }
namespace GameDataTypes { internal class GameDataTypesNamespace { } }
