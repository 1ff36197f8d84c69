/*
 * Every member reaches the dictionary through Properties, which loads it on the first read or
 * write. Set calls and DeleteAllProperty change only memory until SaveProfile rewrites the whole
 * file from it. Integers are stored as decimal text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The player's profile: named values kept in a file in the persistent data folder, one
    /// "key=value" line each. It is read on first use and written by SaveProfile.
    /// </summary>
    public static class ProfileManager
    {
        private static Dictionary<string, string> properties;

        private static string ProfilePath => Path.Combine(Application.persistentDataPath, "profile.txt");

        private static Dictionary<string, string> Properties
        {
            get
            {
                if (properties == null)
                    properties = CommonIncludes.ReadKeyValues(ProfilePath);
                return properties;
            }
        }

        public static DIFFICULTY_NAMES CurrentProfileDifficulty
        {
            // A missing key reads as NORMAL, but a stored value that is not an integer makes
            // int.Parse throw, unlike GetProperty.
            get { return (DIFFICULTY_NAMES)int.Parse(GetString("Difficulty", ((int)DIFFICULTY_NAMES.NORMAL).ToString())); }
            set { SetProperty("Difficulty", (int)value); }
        }

        public static int GetProperty(string key)
        {
            // Missing keys and unparsable text both give 0, so a stored "abc" reads as 0.
            return int.TryParse(GetString(key, "0"), out var value) ? value : 0;
        }

        public static void SetProperty(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            return Properties.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Properties[key] = value;
        }

        public static void DeleteAllProperty()
        {
            // Clears memory only; the file keeps its old lines until SaveProfile runs.
            Properties.Clear();
        }

        public static void SaveProfile()
        {
            // The folder may not exist yet, and WriteAllLines does not create folders.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(ProfilePath, Properties.Select(p => p.Key + "=" + p.Value));
        }
    }
}
