// Stand-in for Prism namespaces that TordaVia only imports (Prism.AppModel, Prism.Events, Prism.Common,
// Prism.Plugin.Popups); none of their types is used. A namespace needs a type to exist, hence the placeholders.
namespace Prism.AppModel
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Prism.Events
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Prism.Common
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Prism.Plugin.Popups
{
    // ClearPopupStackAsync lives in Prism.Navigation, which the file that calls it imports.
    internal static class NamespacePlaceholder
    {
    }
}
