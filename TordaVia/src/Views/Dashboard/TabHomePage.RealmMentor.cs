/*
 * Builds the dashboard home page from RealmService data. The constructor sets the avatar and, for
 * a trainee with a mentor group, reveals the mentor area and names it. After a two-second wait it
 * starts FadeRotate, which spins baruLabel until the static IsRotateAnimationRunning flag is
 * cleared. FadeRotate then runs a callback that calls BaruLabelDelayFade, resumes operations and
 * requests an in-app review a second later. Two factory methods build data templates in code: a
 * banner with a tappable overlay, and a section with a title and a horizontal strip of items.
 */
using System;



using Xamarin.Forms;



using Xamarin.Forms.Xaml;



using TordaVia.CustomRenderers;

using TordaVia.Infastructures;
using SlideOverKit;
using TordaVia.ViewModels.Dashboard.Tabs;
using Xamarin.Essentials;
using TordaVia.DataStore.RealmDataStore;
using System.Threading.Tasks;
using FFImageLoading.Forms;

namespace TordaVia.Views.Dashboard

{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TabHomePage : MenuContainerPage
    {

        public TabHomePage()

        {
            this.InitializeComponent();

            // Prefers the local user's name, and falls back to the profile name only when that is
            // null or empty.
            var userLocalName = RealmService.GetLocalUser().Name;

            if (string.IsNullOrEmpty(userLocalName))
            {
                userLocalName = RealmService._profile.data.name;
            }
            // Strips the {$NO_DATA$} placeholder from the sharing name. If nothing remains, the
            // user name found above is used instead.
            var displayedName = ApplicationConfiguration.DisplayNameForSharing().Replace("{$NO_DATA$}", "");

            displayedName = !string.IsNullOrEmpty(displayedName) ? displayedName : userLocalName;
            
            UserAvatar.Source = !string.IsNullOrEmpty(RealmService._user.image) ? RealmService._user.image : "https://assets.example/users/default-avatar.jpg";

            if (RealmService.IsLoggedIn())
            {
                // Only trainees who have a mentor group id see the mentor area.
                if(RealmService._user.role == Models.Auth.RoleEnum.trainee)
                {
                    var mentorId = RealmService._profile.data.mentor_creative_group_id;
                    if(mentorId != null)
                    {
                        // The area starts 20 units low, then fades in and slides up to 0. Neither
                        // animation is awaited, so both play together.
                        mentorArea.TranslationY = 20;
                        mentorArea.IsVisible = true;
                        mentorArea.FadeTo(1);
                        mentorArea.TranslateTo(0, 0);
                        
                        var groups = RealmService.GetMyCreativeGroups();
                        Models.CreativeGroup.Group mentor = null;
                        // Takes the first group whose id matches. With no groups or no match,
                        // mentorName keeps its current text.
                        if (groups != null && groups.Count > 0)
                        {
                            foreach(Models.CreativeGroup.Group g in groups)
                            {
                                if(g.id == mentorId)
                                {
                                    mentor = g;
                                    break;
                                }
                            }

                            if(mentor != null)
                            {
                                mentorName.Text = mentor.name;
                            }
                        }

                        
                    }
                }

            }


            // Spins on this thread until 2000 ms have passed, so the rotation starts about two
            // seconds after construction.
            DateTime start = DateTime.Now;
            for (DateTime now = start; (now - start).TotalMilliseconds < 2000; now = DateTime.Now)
            {

            }

            // This callback runs only after FadeRotate's loop ends and its final turn completes.
            FadeRotate(async () => { 
                BaruLabelDelayFade();
                ApplicationConfiguration.ResumeAllOperations();

                await Task.Delay(1000);
                InAppReview.RunReviewWhenEligible();
            });
        }

        /// <summary>
        /// Static, so it is shared by every TabHomePage instance. Setting it to false ends the loop
        /// in FadeRotate.
        /// </summary>
        public static bool IsRotateAnimationRunning = false;

        async void FadeRotate(Action OnFinish)
        {
            View rot_image = baruLabel;
            var rot = 0;
            IsRotateAnimationRunning = true;
            // Advances one degree per 5 ms tick and wraps at 360, so 359 becomes 0. A full turn
            // therefore takes at least 1.8 seconds.
            while (IsRotateAnimationRunning)
            {
                rot_image.Rotation = rot;
                rot += 1;
                if(rot >= 360)
                {
                    rot = 0;
                }
                await Task.Delay(5);
            }
            // Turns the view to 360 over 800 ms, then snaps it back to 0, which looks identical on
            // screen.
            await rot_image.RotateTo(360, 800).ContinueWith(x => 
            {
                rot_image.RotateTo(0, 0);
            });
            System.Console.WriteLine("ROT RESETED");
            OnFinish();
        }

        private DataTemplate CreateBannerTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = false
                };
                image.SetBinding(CachedImage.SourceProperty, "ImageUri");
                grid.Children.Add(image);

                // The transparent overlay shares the image's grid cell and sits above it, so it
                // receives the taps.
                var overlay = new StackLayout
                {
                    BackgroundColor = Color.Transparent
                };
                var tap = new TapGestureRecognizer();
                // Binds to the command on TabHomePages's binding context rather than on the banner
                // item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerClicked", source: TabHomePages));
                overlay.GestureRecognizers.Add(tap);
                grid.Children.Add(overlay);

                return grid;
            });
        }

        private DataTemplate CreateSectionTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(12)
                };

                var title = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                };
                title.SetBinding(Label.TextProperty, "Title");
                // Looks in the page's resources first, then the application's. If neither has the
                // key, the label keeps its default color.
                if (Resources.TryGetValue("MediumDarkTextColor", out var textColor)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("MediumDarkTextColor", out textColor)))
                {
                    title.TextColor = (Color)textColor;
                }
                container.Children.Add(title);

                var scroll = new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal
                };
                var items = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                items.SetBinding(StackLayout.SpacingProperty, "Spacing");
                items.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
                BindableLayout.SetItemTemplate(items, CreateSectionItemTemplate());
                scroll.Content = items;
                container.Children.Add(scroll);

                return container;
            });
        }
    }
}
