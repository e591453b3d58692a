/*
 * An observable list of train stations with a long and a short name, used to label a group.
 */
using System.Collections.ObjectModel;

namespace TordaVia.Models.Train
{
    public class StationGrouped : ObservableCollection<TrainStation>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
