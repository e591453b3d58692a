using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.Views
{
    /// <summary>
    /// A campaign from the home settings: its image and one button, which closes the popup and opens the
    /// campaign's link when it has one.
    /// </summary>
    public class CampaignDialog : PopupPage
    {
        public CampaignDialog(string image, string buttonLabel, string buttonAction)
        {
            var button = new Button { Text = buttonLabel, BackgroundColor = (Color)Application.Current.Resources["Accent"], TextColor = Color.White };
            button.Clicked += async (sender, e) =>
            {
                await PopupNavigation.Instance.PopAsync(true);
                if (!string.IsNullOrEmpty(buttonAction))
                    await Launcher.TryOpenAsync(buttonAction);
            };
            var content = new StackLayout { Margin = new Thickness(30), Padding = new Thickness(10), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center };
            content.Children.Add(new CachedImage { Source = image, Aspect = Aspect.AspectFit, HeightRequest = 300 });
            content.Children.Add(button);
            Content = content;
        }
    }
}
