using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace TordaVia.Views
{
    /// <summary>
    /// Shows a picked photo under a title with two buttons; Preview gives true for the ok button, false for the
    /// cancel button or a dismissal.
    /// </summary>
    public class PopImageViewer : AnswerPopupPage<bool>
    {
        public PopImageViewer(MediaFile file, string ok, string cancel, string title)
        {
            var cancelButton = new Button { Text = cancel };
            cancelButton.Clicked += (s, e) => Close(false);
            var okButton = new Button { Text = ok, BackgroundColor = (Color)Application.Current.Resources["Accent"], TextColor = Color.White };
            okButton.Clicked += (s, e) => Close(true);

            var content = new StackLayout { Margin = 20, Padding = 10, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center };
            content.Children.Add(new Label { Text = title, FontAttributes = FontAttributes.Bold, FontSize = 18 });
            content.Children.Add(new Image { Source = ImageSource.FromFile(file.Path), Aspect = Aspect.AspectFit, HeightRequest = 300 });
            content.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { cancelButton, okButton } });
            Content = content;
        }

        public Task<bool> Preview()
        {
            return Ask();
        }
    }
}
