/*
 * Implements IAudio with a single MediaPlayer whose state is tracked by a call counter. The first
 * call creates the player, loads the URL and starts playback once it is prepared. Later calls
 * alternate between pause and resume. Stop releases the player and resets the counter, so the next
 * call loads a URL again.
 */
using TordaVia.Services;
using Android.Media;
using TordaVia.Droid.Services;

[assembly: Xamarin.Forms.Dependency(typeof(AudioService))]
namespace TordaVia.Droid.Services
{
    /// <summary>
    /// Implementation IAudio
    /// </summary>
    public class AudioService : IAudio
    {
        private int clicks;
        MediaPlayer player;
        public AudioService()
        {
        }

        public bool Play_Pause(string url)
        {
          
            // Trace of calls: at 0 the player is created and started, at 1 it pauses, at 2 it
            // resumes, at 3 it pauses again. The url argument is read only when the counter is 0.
            if(clicks == 0)
            {
              player = new MediaPlayer();
                player.SetDataSource(url);
                // PrepareAsync returns before the player is ready; playback begins in the Prepared
                // handler.
                player.Prepared += (sender, args) => ((MediaPlayer)sender).Start();
                player.PrepareAsync();
                clicks++;
            }
            else if(clicks % 2 != 0)
            {
                player.Pause();
                clicks++;
            }
            else 
            {
                player.Start();
                clicks++;
            }


           
          
            // Play_Pause returns true on every path that completes.
            return true;
        }

        public bool Stop(bool val)
        {
            // The null-conditional calls make Stop harmless before any Play_Pause call or when
            // called twice.
            player?.Stop();
            player?.Release();
            player = null;
            clicks = 0;
            return true;
        }
    }
}
