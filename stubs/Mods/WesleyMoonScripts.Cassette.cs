// Stand-in for Wesley's moon scripts (WesleyMoonScripts.Components.LevelCassetteLoader): a tape put
// into the loader plays its video on the screen; when the screen stops, the tape has ended (TapeEnded).
using UnityEngine;
using UnityEngine.Video;

namespace WesleyMoonScripts.Components
{
    public partial class LevelCassetteLoader : NetworkBehaviour
    {
        public VideoPlayer screenPlayer;
        public VideoClip[] tapes = new VideoClip[0];
        bool tapePlaying;

        public void OnNetworkSpawn() => screenPlayer.isPlaying = false;

        public void LoadCassette(int tape)
        {
            screenPlayer.clip = tapes[tape];
            screenPlayer.time = 0;
            screenPlayer.isPlaying = tapePlaying = true;
        }

        void Update()
        {
            if (!tapePlaying || screenPlayer.isPlaying) return;
            tapePlaying = false;
            TapeEnded();
        }
    }
}
