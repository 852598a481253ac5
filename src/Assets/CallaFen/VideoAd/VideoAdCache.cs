/*
 * Keeps local copies of promo videos under the app's persistent data folder and downloads the
 * missing ones one at a time. Init creates a temporary folder and a final folder, empties the
 * temporary one, deletes final files that no setting names, then starts the download chain. Each
 * download writes into the temporary folder. On success the file is copied into the final folder
 * and the callback runs; on failure the partial file is deleted and a 30-second real-time wait
 * follows. Either way the list is scanned again, so the next missing file is started, or the
 * failed one is retried. Every file name is checked to resolve inside its folder before it is used
 * in a path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace CallaFen
{
    public class VideoAdCache : MonoBehaviour
    {
        private const string TMP_DIR = "videoAdsTmp";
        private const string DIR = "videoAds";
        
        private List<VideoAdSetting> settings;
        private Action newVideoDownloadedCallback;
        
        /// <summary>
        /// Must run before the other members, because `settings` is only assigned here and every
        /// scan reads it.
        /// </summary>
        public void Init(List<VideoAdSetting> settings, Action newVideoDownloadedCallback)
        {
            this.settings = settings;
            this.newVideoDownloadedCallback = newVideoDownloadedCallback;
            
            if (!Directory.Exists(GetPath(TMP_DIR)))
            {
                Directory.CreateDirectory(GetPath(TMP_DIR));
            }

            if (!Directory.Exists(GetPath(DIR)))
            {
                Directory.CreateDirectory(GetPath(DIR));
            }
            
            // Deletes partial files left in the temporary folder, so that the final folder only
            // ever receives complete copies made after a successful download.
            CleanDirectory(GetPath(TMP_DIR));
            
            RemoveOutdatedVideos();
            
            DownloadAllNotCachedVideos();
        }

        public void DownloadAllNotCachedVideos()
        {
            // Starts at most one download per call: the loop stops at the first missing file, and
            // the coroutine calls this method again when it ends. Example: for settings [a, b, c]
            // with only b cached, a is downloaded first and c on the next pass.
            for (int i = 0, c = settings.Count; i < c; i++)
            {
                // Names that are empty, or that resolve outside the folder (for example ones
                // containing ".."), are skipped and never downloaded.
                if (!IsInsideDirectory(DIR, settings[i].video_name))
                {
                    continue;
                }

                if (!IsFileExist(GetPath(DIR,settings[i].video_name)))
                {
                    StartCoroutine(DownloadVideo(settings[i].video_name));
                    break;
                }   
            }
        }
        
        /// <summary>
        /// Returns null both for a rejected name and for a file not cached yet, and callers treat
        /// null as "not playable".
        /// </summary>
        public string GetLocalVideoUri(string videoName)
        {
            if (!IsInsideDirectory(DIR, videoName))
            {
                return null;
            }

            var path = GetPath(DIR, videoName);
            if (IsFileExist(path))
            {
                return path;
            }

            return null;
        }
        
        private IEnumerator DownloadVideo (string videoName) {
            
            // The name must be valid for both folders, because it is written into the temporary
            // folder and then copied into the final one.
            if (!IsInsideDirectory(DIR, videoName) || !IsInsideDirectory(TMP_DIR, videoName))
            {
                yield break;
            }
            
            // Requires `VideoAddManager.Instance` to be set; the video is fetched from a
            // "videoAds/" folder under the same base URL as the remote config.
            string videoUrl = VideoAddManager.Instance.remoteSettingsManager.adsSettingsUrl + "videoAds/" + videoName;
            
            UnityWebRequest uwr = new UnityWebRequest(videoUrl, UnityWebRequest.kHttpVerbGET);

            var tmpPath = GetPath(TMP_DIR,videoName);
            // The response body streams straight into the temporary file, so a half-finished
            // download never appears under the final folder.
            uwr.downloadHandler = new DownloadHandlerFile(tmpPath);
            yield return uwr.SendWebRequest();
 
            if (uwr.isNetworkError || uwr.isHttpError) {
                Debug.LogError(uwr.error);

                // Because the scan picks the first missing file, the same file is retried once the
                // wait ends. The wait uses real time, so it is unaffected by `timeScale`.
                File.Delete(tmpPath);
                yield return new WaitForSecondsRealtime(30);
            } else {
                Debug.Log("File successfully downloaded and saved to " + tmpPath);

                // Copy and delete leave the temporary folder empty again, and the file exists in
                // the final folder before the callback runs.
                File.Copy(tmpPath, GetPath(DIR,videoName));
                File.Delete(tmpPath);

                newVideoDownloadedCallback();
            }
            uwr.Dispose();
            
            DownloadAllNotCachedVideos();
        }

        private bool IsFileExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Rejects null or empty names, and any name whose resolved full path falls outside
        /// `dirName`; exceptions from path resolution (such as invalid characters) also give false.
        /// </summary>
        private bool IsInsideDirectory(string dirName, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                // A single trailing separator is added so that the prefix test compares whole
                // folder names. Example: "videoAdsTmp/x" resolves to ".../videoAdsTmp/x", which
                // does not start with ".../videoAds/".
                var basePath = Path.GetFullPath(GetPath(dirName)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(GetPath(dirName, fileName));
                return fullPath.StartsWith(basePath, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every file whose name matches no setting's `video_name`; the comparison is exact
        /// and case-sensitive.
        /// </summary>
        private void RemoveOutdatedVideos()
        {
            if (!Directory.Exists(GetPath(DIR)))
            {
                return;
            }

            var allFiles = Directory.GetFiles(GetPath(DIR));
            for (int i = 0, c = allFiles.Length; i < c; i++)
            {
                if (!this.settings.Any(item=> item.video_name == Path.GetFileName(allFiles[i])))
                {
                    // `allFiles` holds absolute paths, and `Path.Combine` returns a rooted second
                    // argument unchanged, so this deletes the listed file itself.
                    File.Delete(GetPath(allFiles[i]));
                }
            }
        }

        public bool HasAvailableVideos()
        {
            // Any file in the folder counts, whether or not it still matches a setting.
            return Directory.Exists(GetPath(DIR)) && Directory.GetFiles(GetPath(DIR)).Length > 0;
        }
        
        private void CleanDirectory(string dirPath)
        {
            string[] filePaths = Directory.GetFiles(dirPath);
            foreach (string filePath in filePaths)
                File.Delete(filePath);
            
        }
        
        /// <summary>
        /// Joins the elements under `persistentDataPath`; called with no arguments, it returns that
        /// folder itself.
        /// </summary>
        private string GetPath(params string[] pathElements)
        {
            var path = Application.persistentDataPath;
            for (int i = 0, c = pathElements.Length; i < c; i++)
            {
                path = Path.Combine(path, pathElements[i]);
            }
            return path;
        }
    }
}
