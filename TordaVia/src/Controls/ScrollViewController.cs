using TordaVia.ViewModels.Flight;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A ScrollView that listens for the message named ListenId + ListenIdd (a flight number and
    /// its departure), which ClassSelectorPageViewModel sends with the last horizontal offset
    /// after a class is picked, and scrolls back to that offset.
    /// </summary>
    public class ScrollViewController : ScrollView
    {
        public static readonly BindableProperty ListenIdProperty =
            BindableProperty.Create(nameof(ListenId), typeof(string), typeof(ScrollViewController), null,
                propertyChanged: (b, o, n) => ((ScrollViewController)b).Listen());

        public static readonly BindableProperty ListenIddProperty =
            BindableProperty.Create(nameof(ListenIdd), typeof(string), typeof(ScrollViewController), null,
                propertyChanged: (b, o, n) => ((ScrollViewController)b).Listen());

        string message;

        public string ListenId
        {
            get { return (string)GetValue(ListenIdProperty); }
            set { SetValue(ListenIdProperty, value); }
        }

        public string ListenIdd
        {
            get { return (string)GetValue(ListenIddProperty); }
            set { SetValue(ListenIddProperty, value); }
        }

        void Listen()
        {
            if (message != null)
                MessagingCenter.Unsubscribe<ClassSelectorPageViewModel, double>(this, message);
            message = ListenId + ListenIdd;
            MessagingCenter.Subscribe<ClassSelectorPageViewModel, double>(this, message, (sender, scrollX) => ScrollToAsync(scrollX, 0, false));
        }
    }
}
