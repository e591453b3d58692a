/*
 * Adds a display label to FareDom and looks up a logo from its Ac code.
 */
using TordaVia.Services;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    public class RebookAirForm : FareDom
    {
        public string Label { get; set; }
        public string AirlineLogo => Constants.GetAirlineLogo(Ac);
    }
}
