/*
 * Keeps the app's session and cached server data as strings in one lazily loaded dictionary, and
 * every setter writes the whole dictionary straight back to disk. Each property uses its own name
 * as key and stores booleans as their bool.ToString text, so a missing key reads as empty and a
 * missing flag as false. Callers put JSON in the string properties and deserialize it themselves.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace LorlaLia.Common.Helpers
{
    /// <summary>
    /// Values kept between runs of the app, stored as one small JSON file in the user's local
    /// application data folder. Objects are kept as their JSON text.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Loaded once by Values and then held for the life of the process; edits go to this copy
        /// before Save writes it out.
        /// </summary>
        private static Dictionary<string, string> _values;

        /// <summary>
        /// Recomputed on each use; the Create option has the OS create the base folder if it is
        /// absent, and Save creates the LorlaLia subfolder.
        /// </summary>
        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "LorlaLia", "settings.json");

        public static string Token
        {
            get => GetValue(nameof(Token));
            set => AddOrUpdateValue(nameof(Token), value);
        }

        public static string Owner
        {
            get => GetValue(nameof(Owner));
            set => AddOrUpdateValue(nameof(Owner), value);
        }

        public static string Pet
        {
            get => GetValue(nameof(Pet));
            set => AddOrUpdateValue(nameof(Pet), value);
        }

        public static string PetTypes
        {
            get => GetValue(nameof(PetTypes));
            set => AddOrUpdateValue(nameof(PetTypes), value);
        }

        public static string PetGenders
        {
            get => GetValue(nameof(PetGenders));
            set => AddOrUpdateValue(nameof(PetGenders), value);
        }

        public static string PetAlertTypes
        {
            get => GetValue(nameof(PetAlertTypes));
            set => AddOrUpdateValue(nameof(PetAlertTypes), value);
        }

        public static string MapPinAlerts
        {
            get => GetValue(nameof(MapPinAlerts));
            set => AddOrUpdateValue(nameof(MapPinAlerts), value);
        }

        public static string PetAlertDetail
        {
            get => GetValue(nameof(PetAlertDetail));
            set => AddOrUpdateValue(nameof(PetAlertDetail), value);
        }

        public static string RegistrationCode
        {
            get => GetValue(nameof(RegistrationCode));
            set => AddOrUpdateValue(nameof(RegistrationCode), value);
        }

        public static string RegisteredEmail
        {
            get => GetValue(nameof(RegisteredEmail));
            set => AddOrUpdateValue(nameof(RegisteredEmail), value);
        }

        public static bool IsRemembered
        {
            // Compares with bool.TrueString, so only a value the setter wrote as true reads as
            // true; a missing key reads as false.
            get => GetValue(nameof(IsRemembered)) == bool.TrueString;
            set => AddOrUpdateValue(nameof(IsRemembered), value.ToString());
        }

        public static bool IsLoggedIn
        {
            get => GetValue(nameof(IsLoggedIn)) == bool.TrueString;
            set => AddOrUpdateValue(nameof(IsLoggedIn), value.ToString());
        }

        public static bool IsLocalUser
        {
            get => GetValue(nameof(IsLocalUser)) == bool.TrueString;
            set => AddOrUpdateValue(nameof(IsLocalUser), value.ToString());
        }

        public static void ClearSettings()
        {
            // Clearing the cached dictionary and saving leaves an empty JSON object on disk
            // instead of deleting the file, so later reads find no keys.
            Values.Clear();
            Save();
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                // First use reads the file; without one the store starts empty, and the file is
                // written only on the first save.
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        private static string GetValue(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        private static void AddOrUpdateValue(string key, string value)
        {
            // Indexer assignment adds or overwrites, so setting a key twice keeps the last value;
            // each change rewrites the whole file.
            Values[key] = value;
            Save();
        }

        private static void Save()
        {
            // The folder is created first because WriteAllText fails when the directory is
            // missing; CreateDirectory does nothing when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }
}
