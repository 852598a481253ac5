/*
 * Shows the manager's current video ad on this object's `CanvasGroup` and, on click, hands the ad
 * back to the manager. The group stays hidden and non-interactable until a video is prepared and
 * playing. `UpdateState` runs on enable and whenever the manager picks a new ad, and it asks the
 * manager for a pick if none exists yet. It needs a `VideoPlayer`, `CanvasGroup`, `Button` and
 * `Animator` on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace CallaFen
{
    public class VideoAdPlayer : MonoBehaviour
    {
        private VideoPlayer _videoPlayer;
        private CanvasGroup _canvasGroup;
        private Button _button;
        private VideoAdSetting _adData;
        private Animator _animator;

        private void Awake()
        {
            _videoPlayer = GetComponent<VideoPlayer>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnAdClick);
            
            _animator = GetComponent<Animator>();

            // Using the URL source lets `PrepareVideo` point the player at a local file path from
            // the cache.
            _videoPlayer.source = VideoSource.Url;
        }

        public void OnAdClick()
        {
            VideoAddManager.Instance.OnAdClick(_adData);
        }
        
        private void OnEnable()
        {
            UpdateState();
        }

        public void OnNewItemOnTopInQueue()
        {
            UpdateState();
        }

        public void UpdateState()
        {
            // Hides the ad first, so every early return below leaves it invisible and unclickable.
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            if (VideoAddManager.Instance == null)
            {
                Debug.LogError("VideoAddManager null");

                _canvasGroup.alpha = 0;
                _canvasGroup.interactable = false;
                return;
            }
            
            if (_adData != VideoAddManager.Instance.CurrentSetting)
            {
                _adData = VideoAddManager.Instance.CurrentSetting;
            }
            
            // `ShowNextVideo` may call back into this method through `OnNewItemOnTopInQueue`,
            // which assigns `_adData`; that is why the field is checked again right after.
            if (_adData == null)
            {
                VideoAddManager.Instance.ShowNextVideo();
            }
            
            if (_adData == null)
            {
                Debug.LogError("_adData null");

                _canvasGroup.alpha = 0;
                _canvasGroup.interactable = false;
                return;
            }

            string localVideoUri = VideoAddManager.Instance.GetCurrentVideoLocalUri();
            
            if (!string.IsNullOrEmpty(localVideoUri))
            {
                PrepareVideo(localVideoUri);
            }
            else
            {
                Debug.LogError("localVideoUrl null");
            }
        }

        /// <summary>
        /// A URL that is already set skips preparation and plays at once. A new URL is prepared,
        /// and playback starts from `prepareCompleted`; removing the handler before adding it keeps
        /// only one subscription.
        /// </summary>
        private void PrepareVideo(string localPath)
        {
            if (_videoPlayer.url != localPath)
            {
                _videoPlayer.url = localPath;
                _videoPlayer.Prepare();
                _videoPlayer.prepareCompleted -= PlayVideo;
                _videoPlayer.prepareCompleted += PlayVideo; 
            }
            else
            {
                PlayVideo(null);
            }
        }

        /// <summary>
        /// The parameter is unused, which is why `PrepareVideo` can pass null. The "ShowAd" state
        /// restarts from its beginning on layer 0.
        /// </summary>
        private void PlayVideo(VideoPlayer source)
        {
            _videoPlayer.Play();
            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = true;

            _animator.Play("ShowAd", 0, 0);
        }

        private void OnDisable()
        {
            _videoPlayer.Pause();
            // Removing the handler stops a preparation that finishes while the object is disabled
            // from making the ad visible.
            _videoPlayer.prepareCompleted -= PlayVideo;
            
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
        }
    }
}
