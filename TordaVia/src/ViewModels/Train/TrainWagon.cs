using System.Collections.Generic;
using TordaVia.Models.Train;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// One wagon of the seat map: its label, its seats and how many seat columns it has.
    /// </summary>
    public class TrainWagon
    {
        public string Label { get; set; }
        public List<Seat> Seats { get; set; }
        public int WagonColumn { get; set; }
    }
}
