/*
 * Fills DummyData's menu and flight-filter lists in the static constructor, which runs once before
 * the type's first use and after the static field initializers, including the one that fills the
 * academy lists. The menus hold MenuCircle entries with Id, Title and Icon, and the two dashboard
 * grids also have a Color. The sort and transit choices carry only a Name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TordaVia.Models.Dashboard;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Services
{
    public partial class DummyData
    {
        /// <summary>
        /// The dashboard's menu lists. The side menu adds its role-dependent entries at positions 1 to 3 and
        /// routes taps by Id; the travel menu appends Pelni after the services and routes by position.
        /// </summary>
        static DummyData()
        {
            // Taps here are routed by Id, so each Id must stay unique and keep its meaning. List
            // order only sets where a row shows: Id 132 is shown third, though it is the largest.
            SlideLeftMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 11, Title = "Profil Saya", Icon = "ic_leftmenu_idcard.png" },
                new MenuCircle { Id = 13, Title = "Berita", Icon = "ic_leftmenu_tv.png" },
                new MenuCircle { Id = 132, Title = "Produk Stockist", Icon = "ic_leftmenu_grid.png" },
                new MenuCircle { Id = 14, Title = "Sertifikat & Penghargaan", Icon = "ic_leftmenu_star.png" },
                new MenuCircle { Id = 15, Title = "Syarat & Ketentuan", Icon = "ic_leftmenu_tos.png" },
                new MenuCircle { Id = 16, Title = "Kirim Masukan", Icon = "ic_menu_chat.png" },
                new MenuCircle { Id = 32, Title = "Pengaturan", Icon = "ic_leftmenu_grid.png" },
                new MenuCircle { Id = 17, Title = "Keluar", Icon = "ic_leftmenu_logout.png" }
            };
            // Taps here are routed by position, so putting a new service before an existing one
            // changes what every later tile opens.
            DashboardMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 1, Title = "Pesawat", Color = Color.FromHex("#2196F3"), Icon = "ic_menu_plane.png" },
                new MenuCircle { Id = 2, Title = "Hotel", Color = Color.FromHex("#FF9800"), Icon = "ic_menu_hotel.png" },
                new MenuCircle { Id = 3, Title = "Kereta Api", Color = Color.FromHex("#4CAF50"), Icon = "ic_menu_train.png" }
            };
            // Bonus and Reward use the same icon and differ only in Title, Color and Id.
            AssociateMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 21, Title = "Poin", Color = Color.FromHex("#FFC107"), Icon = "ic_leftmenu_star.png" },
                new MenuCircle { Id = 22, Title = "Jaringan", Color = Color.FromHex("#4CAF50"), Icon = "ic_leftmenu_users.png" },
                new MenuCircle { Id = 23, Title = "Referal", Color = Color.FromHex("#2196F3"), Icon = "ic_nav_user.png" },
                new MenuCircle { Id = 24, Title = "Bonus", Color = Color.FromHex("#9C27B0"), Icon = "ic_associate_award.png" },
                new MenuCircle { Id = 25, Title = "Reward", Color = Color.FromHex("#F44336"), Icon = "ic_associate_award.png" },
                new MenuCircle { Id = 26, Title = "Kode Etik", Color = Color.FromHex("#607D8B"), Icon = "ic_leftmenu_tos.png" }
            };
            // Unlike the lists around it, this is an ObservableCollection, so a bound view is told
            // when choices are added or removed later.
            TicketSortBy = new ObservableCollection<AirlineFilter>
            {
                new AirlineFilter { Name = "Harga Terendah" },
                new AirlineFilter { Name = "Berangkat Paling Awal" },
                new AirlineFilter { Name = "Berangkat Paling Akhir" },
                new AirlineFilter { Name = "Durasi Tercepat" }
            };
            TransitFilters = new List<AirlineFilter>
            {
                new AirlineFilter { Name = "Langsung" },
                new AirlineFilter { Name = "1 Transit" },
                new AirlineFilter { Name = "2+ Transit" }
            };
            // Starts empty rather than null, so travelers can be added at once. Being static, the
            // list keeps its travelers for the whole run until they are removed.
            FlightTravelers = new List<FlightTraveler>();
        }
    }
}
