/*
 * Bank account holder; the nested Banks enum lists four banks, but Bank itself is a free string.
 */
namespace TordaVia.Models.Deposite
{
    public class Rekening
    {
        public enum Banks
        {
            BCA, BNI, Mandiri, BRI
        }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Bank { get; set; }
    }
}
