/*
 * Downloads config.json from `adsSettingsUrl` and parses it into `SandboxVideoAdSettings`. It then
 * removes the entry that describes the running app itself and keeps the highest-priority entries,
 * up to `appCanCacheVideosLimit`, as the rotation list. The load callback runs only when that list
 * is non-empty; on a download error it is never called. `GetNextSettingAfter` walks the list in a
 * cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CallaFen
{
    public class VideoAdRemoteSettingsManager : MonoBehaviour
    {
        /// <summary>
        /// Plain strings are appended to this base, so it must end with a slash.
        /// </summary>
        public string adsSettingsUrl = "https://cdn.example/promoAds/";
    
        [Header("Full ads settings")]
        public SandboxVideoAdSettings adsSettingsObject;
        
        [Header("Ads data")]
        public List<VideoAdSetting> adsSetting;
        
        [Header("Ads list ordered by priority. They will be shown in this order")]
        public List<VideoAdSetting> adsList;

        [Header("Other info")] 
        public string appBundleId;
    
        [Header("If app downloaded it's own ads settings from remote. Will be shown below")]
        public VideoAdSetting thisAppSetting;

        private Action onSettingLoaded;

        /// <summary>
        /// Lazily creates an empty list, so that count checks never see null.
        /// </summary>
        private List<VideoAdSetting> AdsList
        {
            get
            {
                if (adsList == null)
                {
                    adsList = new List<VideoAdSetting>();
                }

                return adsList;
            }
        }
    
        public void LoadSettings(Action onSettingLoaded)
        {
            this.onSettingLoaded = onSettingLoaded;
        
            StartCoroutine(LoadSettingsProcessServer());
        }
    
        IEnumerator LoadSettingsProcessServer()
        {
            WWW www = new WWW(adsSettingsUrl + "config.json");
            yield return www;
            if (www.error == null)
            {
                Processjson(www.text);
            } else {
                Debug.Log("ERROR: "+www.error);
            }
            www.Dispose();
        }
    
        void Processjson(string jsonString){
            Debug.Log(jsonString);
            adsSettingsObject = JsonUtility.FromJson<SandboxVideoAdSettings>(jsonString);
            
            adsSetting = adsSettingsObject.settings;

            // The entry whose store id equals `Application.identifier` (`ios_id` on iOS,
            // `android_id` elsewhere) is this app; it is kept in `thisAppSetting` and removed so
            // it is never advertised. Only the first match is removed.
            VideoAdSetting thisVideoAd = null;
            appBundleId = Application.identifier;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                thisVideoAd = adsSetting.Find(s => s.ios_id == appBundleId);
            }
            else
            {
                thisVideoAd = adsSetting.Find(s => s.android_id == appBundleId);
            }
            if (thisVideoAd != null)
            {
                thisAppSetting = thisVideoAd;
                adsSetting.Remove(thisVideoAd);
            }
            
            FillQueue();
        }

        private void FillQueue()
        {
            // Example: priorities [5, 1, 9] with a limit of 2 give [9, 5]. The sort is stable, so
            // equal priorities keep config order. A limit of 0 or less yields an empty list, and
            // the callback is skipped.
            adsList = adsSetting.OrderByDescending(item=> item.priority).Take(adsSettingsObject.appCanCacheVideosLimit).ToList(); 
            
            if (AdsList.Count > 0)
            {
                onSettingLoaded();
            }
        }

        /// <summary>
        /// A null or empty id returns the first entry. An unknown id gives index -1 + 1 = 0, also
        /// the first entry. The last entry wraps around: with 3 entries, the id at index 2 gives 3,
        /// which resets to 0.
        /// </summary>
        public VideoAdSetting GetNextSettingAfter(string id)
        {
            if (AdsList.Count == 0)
            {
                return null;
            }

            if (string.IsNullOrEmpty(id))
            {
                return AdsList[0];
            }
            
            var index = AdsList.FindIndex(item => item.id == id) + 1;

            if (index >= AdsList.Count)
            {
                index = 0;
            }
    
            return AdsList[index];
        }
    }
}
