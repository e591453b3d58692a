using TordaVia.Models.Academy;
using TordaVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Academy
{
    /// <summary>
    /// The media library of the type its view model is given: tag tabs over the list. A tap plays the item, a video
    /// in the YouTube app and an audio item in the audio player, which stops when the page goes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BRABEVIOAcademyPage : ContentPage
    {
        public BRABEVIOAcademyPage()
        {
            InitializeComponent();
        }

        void ContentList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ContentList.SelectedItem = null;
            var content = (BRABEVIOContent)e.Item;
            if (content.ContentType == BRABEVIOContent.ContentTypes.Audio)
                DependencyService.Get<IAudio>().Play_Pause(content.DirectUrl);
            else if (content.ContentType == BRABEVIOContent.ContentTypes.Video)
                DependencyService.Get<IYoutubeUtils>().Watch(content.VideoId);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<IAudio>().Stop(true);
        }
    }
}
