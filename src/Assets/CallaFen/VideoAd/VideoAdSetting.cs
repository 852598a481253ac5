/*
 * Serializable shapes that `JsonUtility` fills from the remote config, so field names must match
 * the JSON keys exactly. A higher `priority` ranks earlier, and `appCanCacheVideosLimit` caps the
 * rotation list.
 */
using System;
using System.Collections.Generic;

namespace CallaFen
{
    [Serializable]
    public class SandboxVideoAdSettings
    {
        public List<VideoAdSetting> settings;
        public int appCanCacheVideosLimit;
    }
    
    [Serializable]
    public class VideoAdSetting
    {
        public string android_id;
        public string ios_id;
        public string ios_id_store;
        public string video_name;
        
        public string id;
        public int priority;
    }
}
