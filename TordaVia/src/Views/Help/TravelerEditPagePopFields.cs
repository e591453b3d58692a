/*
 * Declares the named views of TravelerEditPagePop and handles three taps. Picking a contact fills
 * the phone field. Tapping the SIM or passport add button hides that button and shows the part's
 * detail fields.
 */
using System;
using System.Text.RegularExpressions;
using TordaVia.Controls;
using TordaVia.Services;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The fields TravelerEditPagePop's InitializeComponent fills, and its three tap handlers: the phone from the
    /// contacts, and the SIM and passport parts opened by their add buttons.
    /// </summary>
    public partial class TravelerEditPagePop
    {
        private TintedImage IcTrash;
        private StackLayout TitView0, BtnSelectSavedNum, BasicInfoView, KtpDetailView, SimDetailView, PassDetailView;
        private TextInputLayout TravelerTitle, TravelerFullname, TravelerPhone, TravelerBirthday, TravelerPassNo, TravelerPassNo1, TravelerPassNo2, TravelerExpPass;
        private EntryBorderless ContactFullnameEntry, Nophone, InputNumSim, InputNumPass, InputNumNat1, InputNumNat2;
        private Frame BtnAddSim, BtnAddPass;
        private ScrollView Scrollview;

        private async void ContactSelect_Tapped(object sender, EventArgs e)
        {
            var phone = await DependencyService.Get<IChooseContact>().ChooseContact();
            if (!string.IsNullOrEmpty(phone))
            {
                // Dashes and spaces are removed and a leading 62 or +62 becomes 0, so "+62
                // 812-345" becomes "+62812345" and then "0812345"; a null or empty pick leaves the
                // field as it was.
                Nophone.Text = Regex.Replace(phone.Replace("-", "").Replace(" ", ""), @"^(62|\+62)", "0");
            }
        }

        private void ShowSim_Tapped(object sender, EventArgs e)
        {
            BtnAddSim.IsVisible = false;
            SimDetailView.IsVisible = true;
        }

        private void ShowPassport_Tapped(object sender, EventArgs e)
        {
            BtnAddPass.IsVisible = false;
            PassDetailView.IsVisible = true;
        }
    }
}
