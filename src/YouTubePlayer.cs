/*
 * LoadVideo sets the VideoPlayer's URL, signals buffering and starts preparing; the
 * prepareCompleted handler attached in Awake then signals that buffering is over, then that the
 * video is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Classplash.Flow.Helpers
{
    /// <summary>
    /// Plays a trailer through its VideoPlayer, which draws into videoImage, and reports buffering
    /// and loading.
    /// </summary>
    public class YouTubePlayer : MonoBehaviour
    {
        [SerializeField] private VideoPlayer videoPlayer = null;
        [SerializeField] private RawImage videoImage = null;

        public event Action<bool> OnBufferingStateChanged;
        public event Action OnVideoLoaded;

        /// <summary>
        /// Awake has to run before LoadVideo, or the handler is not yet attached and preparation
        /// ends without either event.
        /// </summary>
        void Awake()
        {
            videoPlayer.prepareCompleted += (source) =>
            {
                OnBufferingStateChanged?.Invoke(false);
                OnVideoLoaded?.Invoke();
            };
        }

        public void LoadVideo(string url)
        {
            videoPlayer.url = url;
            OnBufferingStateChanged?.Invoke(true);
            videoPlayer.Prepare();
        }

        public void SetVolume(float volume)
        {
            // Only audio track 0 is set; other tracks keep their volume.
            videoPlayer.SetDirectAudioVolume(0, volume);
        }

        public void ClearVideoImage()
        {
            videoImage.texture = null;
        }
    }
}
