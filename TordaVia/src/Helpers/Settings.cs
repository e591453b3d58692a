namespace TordaVia.Helpers
{
    /// <summary>
    /// Named by a using static directive; holds no settings yet.
    /// </summary>
    public static class Settings
    {
    }
}
