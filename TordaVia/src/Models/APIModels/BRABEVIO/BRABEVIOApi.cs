/*
 * Empty placeholder class with only a parameterless constructor and no state.
 */
namespace TordaVia.Models.APIModels.BRABEVIO
{
    public class BRABEVIOApi
    {
        public BRABEVIOApi() { }
    }
}
