/*
 * Logs an analytics event on opening, shows the saved-number button only while the number input is
 * focused, and selects the first entry whenever the selector gets new items.
 */
using TordaVia.Controls;
using Microsoft.AppCenter.Analytics;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PPOBInquiryPage : ContentPage
    {
		public PPOBInquiryPage()
		{
			InitializeComponent();
            
            Analytics.TrackEvent("PPOB INQUIRY PAGE");
            
            NomSelector.PropertyChanged += Prop_Changed;

			InputNumber.InputFocus += (ss, ee) =>
			{
				BtnSelectSavedNum.IsVisible = ee.IsFocus;
			};
		}

		private void Prop_Changed(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("ItemsSource"))
			{
				// The reset runs 200 ms later, and returning false stops the timer after that
				// single run.
				Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
				{
					NomSelector.SelectedIndex = 0;
					return false;
				});
			}
		}
	}
}
