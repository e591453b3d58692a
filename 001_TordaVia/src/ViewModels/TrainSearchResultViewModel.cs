namespace TordaVia.ViewModels
{
    /// <summary>
    /// The train schedule list ("TrainSearchResult"); the search form hands it the query under SEARCH_QUERY.
    /// </summary>
    public class TrainSearchResultViewModel
    {
        public static string SEARCH_QUERY = "train.search.query";
    }
}
