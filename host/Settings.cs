// The host's settings: environment variables, each overridable by an argument "--name value".
using System;
using System.Collections.Generic;
using System.IO;

namespace BuddyDash.Host
{
    /// <summary>
    /// Defaults that FromEnvironment overwrites key by key; any key it does not find keeps the
    /// value set here.
    /// </summary>
    public class Settings
    {
        public string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BuddyDash");
        public string Platform = "Android";
        public string Version = "1.0";
        public string FacebookId = "100000000000001";
        public string FacebookName = "Tester";
        public string AdsUrl = "http://localhost:8080/promoAds/";
        public bool BackendAnswers = true;
        public int Seed = 1;
        public readonly Dictionary<string, object> RemoteSettings = new Dictionary<string, object>();

        // BUDDYDASH_DATA, _PLATFORM, _VERSION, _FB_ID, _FB_NAME, _ADS_URL, _BACKEND (on|off), _SEED, _REMOTE ("KEY=VALUE,KEY=VALUE")
        public static Settings FromEnvironment(string[] args)
        {
            var values = new Dictionary<string, string>();
            foreach (string name in new[] { "DATA", "PLATFORM", "VERSION", "FB_ID", "FB_NAME", "ADS_URL", "BACKEND", "SEED", "REMOTE" })
            {
                string v = Environment.GetEnvironmentVariable("BUDDYDASH_" + name);
                if (v != null) values[name] = v;
            }
            // Arguments are read in pairs, and a trailing argument with no value is ignored.
            // Arguments are written after the environment values, so they win.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                // The name is normalised: "--fb-id 42" becomes the key FB_ID with the value 42.
                // Names not in the list are stored but never read.
                values[args[i].TrimStart('-').Replace('-', '_').ToUpperInvariant()] = args[i + 1];
            }

            var s = new Settings();
            string value;
            // A relative path is resolved against the current working directory.
            if (values.TryGetValue("DATA", out value)) s.DataFolder = Path.GetFullPath(value);
            if (values.TryGetValue("PLATFORM", out value)) s.Platform = value;
            if (values.TryGetValue("VERSION", out value)) s.Version = value;
            if (values.TryGetValue("FB_ID", out value)) s.FacebookId = value;
            if (values.TryGetValue("FB_NAME", out value)) s.FacebookName = value;
            if (values.TryGetValue("ADS_URL", out value)) s.AdsUrl = value;
            // Only the exact text "off" turns answers off; "OFF" or any other value leaves them
            // on.
            if (values.TryGetValue("BACKEND", out value)) s.BackendAnswers = value != "off";
            // int.Parse throws on a seed that is not a whole number.
            if (values.TryGetValue("SEED", out value)) s.Seed = int.Parse(value);
            if (values.TryGetValue("REMOTE", out value))
            {
                // Empty entries, from doubled or trailing commas, are skipped.
                foreach (string pair in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    // A count of 2 keeps any later '=' inside the value, so "URL=a=b" gives the
                    // key URL and the value "a=b". A pair without '=' has no second part, and
                    // indexing it throws.
                    string[] kv = pair.Split('=', 2);
                    // Keys and values are trimmed and stored as strings, and a repeated key keeps
                    // its last value.
                    s.RemoteSettings[kv[0].Trim()] = kv[1].Trim();
                }
            }
            return s;
        }
    }
}
