using TordaVia.Views.Associate;

namespace TordaVia.Views
{
    /// <summary>
    /// The terms and conditions, shown from the terms address the app uses elsewhere (the product
    /// checkout's "read the terms" link).
    /// </summary>
    public class TermsPage : AssociateEtikPage
    {
        public TermsPage() : base("https://shop.example/term_products", "Syarat dan Ketentuan")
        {
        }
    }
}
