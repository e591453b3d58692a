// Stand-in for packages whose namespaces TordaVia only imports: DeepCopy (DeepCopy, DeepCopy.Expression),
// Stormlion.PhotoBrowser, Naxam.TopTabbedPage.Forms, UI.Transitions, PopupContacts.Shared.Controls and
// Xam.Plugin.WebView (Xam.Plugin.WebView.Abstractions, .Delegates). No type of theirs is used except
// DecisionHandlerDelegate, the argument type of an empty handler. A namespace needs a type to exist, hence
// the placeholders. CarouselView.FormsPlugin.Abstractions (CarouselView.FormsPlugin) holds CarouselViewControl,
// the parameter type of an empty method of TabHomePage; mind that its root namespace CarouselView hides
// Xamarin.Forms.CarouselView from code that writes the bare name.
namespace DeepCopy
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DeepCopy.Expression
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Stormlion.PhotoBrowser
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Naxam.TopTabbedPage.Forms
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI.Transitions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace PopupContacts.Shared.Controls
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Xam.Plugin.WebView.Abstractions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Xam.Plugin.WebView.Abstractions.Delegates
{
    // Handed to a web view's navigation-started handler.
    public class DecisionHandlerDelegate : System.EventArgs
    {
    }
}

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl
    {
    }
}
