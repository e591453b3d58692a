/*
 * Shows, in a modal list, the entries of the LiteDB collection "ppobx" whose SipServiceId matches
 * the service given, each as its Number over its ProductName. Ask pushes the page and returns a
 * task. A tapped row completes that task with its entry, and the back button completes it with
 * null. SetTitle returns the page itself so it can be chained before Ask.
 */
using System.Linq;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The numbers saved for one PPOB service (LiteDB collection "ppobx", where a confirmed inquiry stores its
    /// number). Ask opens the list and gives the tapped entry, or null when the list is closed.
    /// </summary>
    public class PPOBNumberSelectorPage : ContentPage
    {
        readonly TaskCompletionSource<PulsaReportDetail> _result = new TaskCompletionSource<PulsaReportDetail>();

        public PPOBNumberSelectorPage(long serviceId)
        {
            // ToList copies the matches while the database is open, and the using block closes the
            // database once the page is built.
            using (var db = new LiteDB.LiteDatabase(Constants.LITEDB))
            {
                var list = new ListView
                {
                    ItemsSource = db.GetCollection<PulsaReportDetail>("ppobx", LiteDB.BsonAutoId.ObjectId)
                        .Find(x => x.SipServiceId == serviceId).ToList(),
                    ItemTemplate = new DataTemplate(() =>
                    {
                        var cell = new TextCell();
                        cell.SetBinding(TextCell.TextProperty, "Number");
                        cell.SetBinding(TextCell.DetailProperty, "ProductName");
                        return cell;
                    })
                };
                list.ItemTapped += async (s, e) =>
                {
                    _result.TrySetResult(e.Item as PulsaReportDetail);
                    await Navigation.PopModalAsync();
                };
                Content = list;
            }
        }

        public PPOBNumberSelectorPage SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public Task<PulsaReportDetail> Ask()
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            return _result.Task;
        }

        protected override bool OnBackButtonPressed()
        {
            // TrySetResult leaves a result already set by a tap unchanged.
            _result.TrySetResult(null);
            return base.OnBackButtonPressed();
        }
    }
}
