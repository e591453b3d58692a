/*
 * Plain data for one dashboard menu item: title, description, icon string, Xamarin color and
 * unread count, with Secondary defaulting to false.
 */
using Xamarin.Forms;

namespace TordaVia.Models.Dashboard
{
    public class MenuCircle
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public Color Color { get; set; }
        public int UnreadCount { get; set; }
        public bool Secondary { get; set; } = false;
    }
}
