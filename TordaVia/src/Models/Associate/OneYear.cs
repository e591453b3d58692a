/*
 * Plain holders: OneYear pairs a month and a year as strings with a numeric MonthIndex, and
 * YearRange keeps its bounds as strings.
 */
namespace TordaVia.Models.Associate
{
    public class OneYear
    {
        public string Month { get; set; }
        public string Year { get; set; }
        public int MonthIndex { get; set; }
    }

    public class YearRange
    {
        public string MinYear { get; set; }
        public string MaxYear { get; set; }
    }
}
