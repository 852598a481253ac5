/*
 * Singleton that links settings loading, caching and playback. Awake loads the saved progress and
 * requests the remote settings. When they arrive, the cache is initialized with the ranked list
 * and the first playable ad is chosen. `ShowNextVideo` walks the rotation from the last shown id
 * to the next ad whose file is cached, saves that id, and notifies the player. Clicks open a store
 * page, raise a static event and advance the rotation. `ProgressData` keeps the last id as JSON in
 * PlayerPrefs.
 */
using UnityEngine;

namespace CallaFen
{
    public class VideoAddManager : MonoBehaviour
    {
        private const string ITUNES_PATH = "https://itunes.apple.com/app/id";
        private const string  PLAY_PATH = "https://play.google.com/store/apps/details?id=";         
        
        public static VideoAddManager Instance { get; private set; }
    
        public string bundleID;    
                    
        public VideoAdRemoteSettingsManager remoteSettingsManager;
        public VideoAdCache cache;
        
        public delegate void VideoAdClicked(string id);
        /// <summary>
        /// Static, so listeners can subscribe without a reference to the instance; it receives the
        /// clicked ad's id.
        /// </summary>
        public static event VideoAdClicked OnVideoAdClicked;
    
        private VideoAdSetting currentSetting;
        public VideoAdSetting CurrentSetting => currentSetting;

        private ProgressData progressData;

        /// <summary>
        /// Requires `currentSetting` to be set; the player only calls this after confirming that
        /// `CurrentSetting` is not null.
        /// </summary>
        public string GetCurrentVideoLocalUri()
        {
            return cache.GetLocalVideoUri(currentSetting.video_name);
        }
    
        private bool isSettingsLoaded;
 
        private void Awake()
        {
            // The first instance persists across scene loads. Later instances log an error and
            // load nothing.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            
                LoadAdSettings();
            }
            else
            {
                Debug.LogError("There are more than one SandboxAdManager instances!");
            }
        }
    
        private void LoadAdSettings()
        {
            progressData = ProgressData.Load();
            remoteSettingsManager.LoadSettings(OnSettingsLoaded);
        }

        private void OnSettingsLoaded()
        {
            isSettingsLoaded = true;
            
            // The ranked list becomes the cache's settings, so only those videos are kept and
            // downloaded.
            cache.Init(remoteSettingsManager.adsList, OnNewVideoDownloaded);

            ShowNextVideo();
        }

        public void OnAdClick(VideoAdSetting ad)
        {
            // iOS builds use `ios_id_store`; all other platforms use `android_id`.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                Application.OpenURL(ITUNES_PATH + ad.ios_id_store);
            else
                Application.OpenURL(PLAY_PATH + ad.android_id);
            OnVideoAdClicked?.Invoke(ad.id);

            ShowNextVideo();
        }

        private void OnNewVideoDownloaded()
        {
            Debug.LogError("OnNewVideoDownloaded");
        }
        
        public void ShowNextVideo()
        {
            // Does nothing before the settings arrive, or while no video file is cached.
            if (!isSettingsLoaded)
            {
                return;
            }

            if (!cache.HasAvailableVideos())
            {
                return;
            }
            
            Debug.Log("ShowNextVideo() has available");

            VideoAdSetting nextAd = null;
            string url = null;

            // Tries each entry at most once, starting after the saved id. Example: for [a, b, c]
            // with b saved and only a cached, it tries c and then a. If nothing matches, `url`
            // stays null and the current ad is unchanged.
            for (int i = 0, c = remoteSettingsManager.adsList.Count; i < c; i++)
            {
                // The first step continues from the persisted id; later steps continue from the
                // previous candidate.
                nextAd = remoteSettingsManager.GetNextSettingAfter(nextAd == null ? progressData.currentVideoAdId : nextAd.id);
                if (nextAd == null)
                {
                    break;
                }
                
                url = cache.GetLocalVideoUri(nextAd.video_name);
                if (url != null)
                {
                    break;
                }
            }
            
            if (url == null)
            {
                return;
            }

            currentSetting = nextAd;
            // Saved at once, so the rotation resumes from this ad after a restart.
            progressData.currentVideoAdId =  currentSetting.id;
            progressData.Save();
            
            // `FindObjectOfType` finds only active objects; an inactive player refreshes itself in
            // `OnEnable` instead.
            VideoAdPlayer player = FindObjectOfType<VideoAdPlayer>();
            if (player)
            {
                player.OnNewItemOnTopInQueue();
            }
        }
    }

    [System.Serializable]
    public class ProgressData
    {
        public string currentVideoAdId;

        private static string FILE_NAME = "SandboxVideoAds_Data";

        private string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public void Save()
        {
            PlayerPrefs.SetString(FILE_NAME, ToJson());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// With no saved key, the id is null, so the rotation starts at the first entry.
        /// </summary>
        public static ProgressData Load()
        {
            if(!PlayerPrefs.HasKey(FILE_NAME))
            {
                return new ProgressData();
            }
            string dataAsJson = PlayerPrefs.GetString(FILE_NAME);
            return JsonUtility.FromJson<ProgressData>(dataAsJson);
        }
    }
}
