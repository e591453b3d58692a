// Stand-in for plugin namespaces that TordaVia only imports (Plugin.CurrentActivity, Plugin.Multilingual);
// none of their types is used. A namespace needs a type to exist, hence the placeholders.
namespace Plugin.CurrentActivity
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Plugin.Multilingual
{
    internal static class NamespacePlaceholder
    {
    }
}
