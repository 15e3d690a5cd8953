// Stand-in for Steamworks (SteamUserStats achievements): no Steam client and no network; achievements are
// kept in a local json file under Application.persistentDataPath, and what is set is logged.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static Dictionary<string, bool> achieved;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "steam_achievements.json"); } }

        // The stored achievements, read again when the data folder has changed.
        static Dictionary<string, bool> Store()
        {
            string path = FilePath;
            if (achieved == null || loadedFrom != path)
            {
                achieved = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(path)) ?? new Dictionary<string, bool>()
                    : new Dictionary<string, bool>();
                loadedFrom = path;
            }
            return achieved;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            Store().TryGetValue(pchName, out pbAchieved);
            return true;
        }

        // Set locally; StoreStats writes it to the store.
        public static bool SetAchievement(string pchName)
        {
            Store()[pchName] = true;
            Debug.Log("Steam: achievement " + pchName + " set");
            return true;
        }

        public static bool StoreStats()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Store(), Formatting.Indented));
            return true;
        }
    }
}
