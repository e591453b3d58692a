/*
 * Shows one news item as a title, a date and HTML content. Open fetches an item by id and pushes
 * its page on the main page's navigation, or alerts with the server's first message on a non-200
 * status or with the exception text on failure.
 */
using System;
using System.Threading.Tasks;
using Prism.Services;
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// One news item: its title, date and content.
    /// </summary>
    public class NewsReadPage : ContentPage
    {
        public NewsReadPage(NewsContent news)
        {
            Title = "Berita";
            var content = new StackLayout { Padding = new Thickness(15), Spacing = 10 };
            content.Children.Add(new Label { Text = news.Title, FontSize = 20, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") });
            // The month is written out by name in the current culture, between a two-digit day and
            // a four-digit year.
            content.Children.Add(new Label { Text = news.CreatedAt.ToString("dd MMMM yyyy"), FontSize = 12, TextColor = Color.FromHex("#888888") });
            // The content is rendered as HTML rather than plain text, so its tags are formatted.
            content.Children.Add(new Label { Text = news.Content, TextType = TextType.Html, TextColor = Color.FromHex("#444444") });
            Content = new ScrollView { Content = content };
        }

        /// <summary>
        /// Reads a news item from /supports/news/detail and opens it.
        /// </summary>
        public static async Task Open(string newsId)
        {
            try
            {
                var res = await RestService.For<IGrassAPI>(Constants.API_ENDPOINT).GetDetailNews(newsId, Constants.Authorization);
                // On any status other than 200 nothing is pushed and only the first entry of
                // Status.Message is shown.
                if (res.Status.Code == 200)
                    await Application.Current.MainPage.Navigation.PushAsync(new NewsReadPage(res.Details.News));
                else
                    await Application.Current.MainPage.DisplayAlert("Berita", res.Status.Message[0], "OK");
            }
            catch (Exception e)
            {
                // Errors are reported before the alert, so a report is sent even if the alert
                // itself fails.
                Utils.Utils.SendErrReport(e);
                await Application.Current.MainPage.DisplayAlert("KESALAHAN", "Tidak dapat membuka berita. " + e.Message, "OK");
            }
        }
    }
}
