using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight {
    public partial class FlightRefundDetailpage : global::Xamarin.Forms.ContentPage {
    }
}
