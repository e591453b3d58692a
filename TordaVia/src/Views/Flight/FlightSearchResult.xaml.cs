/*
 * Code-behind for a flight results page that drives animations from list scrolling and opens sort
 * and filter popups. Each appearing ticket row is looked up by index in the view model's
 * TikcetResults, and that index decides whether a scroll-to-top button and a filter bar slide in
 * or out. The sort and filter popups share one dim layer and open or close through
 * Utils.AnimatePopup. The back button closes an open popup before it leaves the page. Sort choices
 * go to the view model.
 */
using System;
using System.Linq;
using TordaVia.Models.Flight;
using TordaVia.Utils;
using TordaVia.ViewModels.Flight;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    public partial class FlightSearchResult : ContentPage
    {
        public FlightSearchResult()
        {
            InitializeComponent();
            // Registers a page-level CSS rule for elements with the detailPageTitle style class.
            Resources.Add(StyleSheet.FromString(".detailPageTitle{font-style:bold;font-size:medium;text-align:center;color:#ff55aa;text-decoration: underline;}"));
            TicketLs.ItemAppearing += TicketLs_ItemAppearing;
            // Vm is read once, right after InitializeComponent, so the binding context must
            // already be a FlightSearchResultViewModel by then; the call to SetDatePickerScroller
            // below needs it to be non-null.
            Vm = BindingContext as FlightSearchResultViewModel;

            TicketLs.SelectionMode = ListViewSelectionMode.None;
            // A duration of 0 moves the button 100 units down at once, which is its hidden
            // position until row 11 appears.
            FabScrollUP.TranslateTo(0, 100, 0);
            FabScrollUP.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                TappedCallback = (snd, arg) =>
                {
                    // Picks the first item of the source, or null when the list is empty, and
                    // scrolls it to the top.
                    var lastItem = TicketLs.ItemsSource.Cast<object>().FirstOrDefault();
                    TicketLs.ScrollTo(lastItem, ScrollToPosition.Start, true);
                }
            });

            Vm.SetDatePickerScroller(Datepick);
        }

        public FlightSearchResultViewModel Vm { get; set; }
        private void startFlightAnimation() {

        }

        /// <summary>
        /// Starting at 1000 means the first row to appear is never taken as a downward scroll, so
        /// the bar stays shown.
        /// </summary>
        private int _lastItemAppearedIdx = 1000;
        private void TicketLs_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (loadingIndicator.IsRunning) {
                return;
            }
            // IndexOf gives -1 when the item is not a FlightTicket in TikcetResults, and -1 falls
            // into the branch that shows the bar.
            var item = Vm.TikcetResults.IndexOf(e.Item as FlightTicket);
            // Row 11 appearing while scrolling down shows the button; row 10 reappearing while
            // scrolling up hides it again.
            if (item == 11) {
                FabScrollUP.TranslateTo(0, 0, 300, Easing.CubicInOut);
            } else if(item == 10) {
                FabScrollUP.TranslateTo(0, 100, 300, Easing.CubicInOut);
            }
            // Reaching the first item always restores the filter bar, whatever the scroll
            // direction. Scrolling down past the first screen hides it, and scrolling up shows it
            // again; the rows that appear as a list loads leave it in place.
            if (item == 0)
            {
                FilterBottom.TranslateTo(0, 0, 400, Easing.SinIn);
                HasHidden = false;
            }
            else if (item > _lastItemAppearedIdx && item > 10)
            {
                if (!HasHidden)
                    FilterBottom.TranslateTo(0, -100, 400, Easing.CubicIn);
                HasHidden = true;
            }
            else
            {
                if (HasHidden)
                    FilterBottom.TranslateTo(0, 0, 400, Easing.CubicOut);
                HasHidden = false;
            }

            _lastItemAppearedIdx = Vm.TikcetResults.IndexOf(e.Item as FlightTicket);
        }

        private bool HasHidden;
        private void FilterBtn_OnClicked(object sender, EventArgs e)
        {
            // Popups stay closed while results load or when there are none.
            if (loadingIndicator.IsRunning || NoResultView.IsVisible) {
                return;
            }
            Utils.Utils.AnimatePopup(FilterPop, FilterPopDim, FilterPopTitle, true);
        }

        private void PopCancel_OnClicked(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(FilterPop, FilterPopDim, FilterPopTitle, false);
        }

        private void PopSave_OnClicked(object sender, EventArgs e)
        {
            // Saving only closes the popup.
            Utils.Utils.AnimatePopup(FilterPop, FilterPopDim, FilterPopTitle, false);
        }

        private void SortBy_OnClicked(object sender, EventArgs e)
        {
            if (loadingIndicator.IsRunning || NoResultView.IsVisible) {
                return;
            }
            Utils.Utils.AnimatePopup(SortPop, FilterPopDim, SortPopTitle, true);
        }

        private void SortPopCancel_OnClicked(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(SortPop, FilterPopDim, SortPopTitle, false);
        }

        private void SortPopSave_OnClicked(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(SortPop, FilterPopDim, SortPopTitle, false);
        }

        private void SortBy_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with a null item, and this guard
            // ends that second call.
            if (e.SelectedItem == null)
                return;
            var ls = sender as ListView;
            var prevSelected = ls.SelectedItem;
            Vm.OnSortBySelected(ls, ls.SelectedItem as AirlineFilter);
            ls.SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Sort is checked before filter. Returning true consumes the back press, so only the
            // popup closes.
            if (SortPop.IsVisible) {
                Utils.Utils.AnimatePopup(SortPop, FilterPopDim, SortPopTitle, false);
                return true;
            }
            if (FilterPop.IsVisible) {
                Utils.Utils.AnimatePopup(FilterPop, FilterPopDim, FilterPopTitle, false);
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private void TicketLs_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
