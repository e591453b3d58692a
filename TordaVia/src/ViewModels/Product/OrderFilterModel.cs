namespace TordaVia.ViewModels.Product
{
    /// <summary>
    /// The stockist order list's filter: Filter1 who sends (0 all, 1 the head office, 2 the stockist),
    /// Filter2 the stage (0 all, 1 waiting for payment, 2 processed, 3 sent, 4 received).
    /// </summary>
    public class OrderFilterModel
    {
        public int Filter1 { get; set; }
        public int Filter2 { get; set; }
    }
}
