/*
 * Plain offer holder with image address, description and link, with no JSON mapping.
 */
namespace TordaVia.Models.Dashboard
{
    public class SpecialOfferz
    {
        public string ImageUri { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
    }
}
