/*
 * Lists news items fetched once at construction from GetLatestNews and hands a tapped one to
 * NewsReadPage.Open, which fetches that item's detail by its Id and pushes it. A non-200 status
 * leaves an empty list, while an exception is reported and shown in an alert and the list keeps no
 * items source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// All news, newest first; a tap opens the item.
    /// </summary>
    public class NewsMainPage : ContentPage
    {
        readonly ListView _list;

        public NewsMainPage()
        {
            Title = "Berita";
            _list = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell { TextColor = Color.FromHex("#333333"), DetailColor = Color.FromHex("#888888") };
                    cell.SetBinding(TextCell.TextProperty, "Title");
                    cell.SetBinding(TextCell.DetailProperty, "Desc");
                    return cell;
                })
            };
            // The tapped item is cast to NewsContent, the type LoadNews puts in ItemsSource.
            _list.ItemTapped += async (sender, e) => await NewsReadPage.Open(((NewsContent)e.Item).Id);
            Content = _list;
            // LoadNews is async void, so the constructor returns before the request ends and the
            // list fills in when it does.
            LoadNews();
        }

        async void LoadNews()
        {
            try
            {
                // Only the first page of up to 50 items is asked for, and no later pages are
                // loaded.
                var res = await RestService.For<IGrassAPI>(Constants.API_ENDPOINT).GetLatestNews(new { page = 1, limit = 50 }, Constants.Authorization, CancellationToken.None);
                _list.ItemsSource = res.Status.Code == 200 ? res.Details.News : new List<NewsContent>();
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                await DisplayAlert("KESALAHAN", "Tidak dapat memuat berita. " + e.Message, "OK");
            }
        }
    }
}
