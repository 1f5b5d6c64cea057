// Stand-in: namespaces of third-party and studio plugins that src only imports. Nothing in them is used.
namespace Mega
{
}

namespace DeepThought.Media.Util
{
}

namespace DeepThought.Resources
{
}

namespace DataHandling
{
}

namespace GameDataTypes
{
}
