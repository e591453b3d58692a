namespace TordaVia.Models.Dashboard
{
    /// <summary>
    /// One slot of a PIN entry row.
    /// </summary>
    public class PinDigitModel
    {
        public bool IsFilled { get; set; }
        public string Value { get; set; }
    }
}
