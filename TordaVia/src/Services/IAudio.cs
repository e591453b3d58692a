/*
 * Declares audio control: toggle playback of a url, and stop it.
 */
namespace TordaVia.Services
{
    public interface IAudio
    {
        bool Play_Pause(string url);
        bool Stop(bool val);
    }
}
