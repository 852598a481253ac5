/*
 * Initializes Unity Ads with gameId on Awake and says whether a rewarded video can be offered. It
 * shows the video and reports through onDone whether it was watched to the end. When the cooldown
 * started by a finished video runs out, it raises onVideoCooldownDone.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

namespace PribeNex
{
    //Rewarded videos through Unity Ads; after a watched video no other is offered for RemoteData.REWARDED_VIDEO_COOLDOWN seconds
    public class AdsManager : MSingleton<AdsManager>
    {
        public string gameId;
        public string placementId = "rewardedVideo";

        public Action onVideoCooldownDone;

        private bool _isInCooldown;

        public override void Awake()
        {
            base.Awake();
            Advertisement.Initialize(gameId);
        }

        public bool HasRewardedVideo(bool ignoreCooldown = false)
        {
            // ignoreCooldown still needs a loaded ad; it only skips the cooldown check.
            return Advertisement.IsReady(placementId) && (ignoreCooldown || !_isInCooldown);
        }

        public void ShowRewardedVideo(Action<bool> onDone)
        {
            var options = new ShowOptions();
            options.resultCallback = result => OnVideoResult(result, onDone);
            Advertisement.Show(placementId, options);
        }

        void OnVideoResult(ShowResult result, Action<bool> onDone)
        {
            // Skipped and failed videos report false and start no cooldown.
            if (result == ShowResult.Finished)
            {
                AnalyticsManager.LogOnVdoAdsWathedEvent("unity");
                // Stopping first restarts the wait from zero if a cooldown is already running.
                // StopCoroutine with a string stops only coroutines started by that name, so both
                // calls use the name.
                StopCoroutine("VideoCooldown");
                StartCoroutine("VideoCooldown");

                if (onDone != null)
                    onDone(true);
            }
            else if (onDone != null)
            {
                onDone(false);
            }
        }

        IEnumerator VideoCooldown()
        {
            _isInCooldown = true;
            // Counted in real time, so the cooldown keeps running while Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(RemoteData.REWARDED_VIDEO_COOLDOWN);
            _isInCooldown = false;

            if (onVideoCooldownDone != null)
                onVideoCooldownDone();
        }
    }
}
