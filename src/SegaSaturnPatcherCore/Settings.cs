/*
 * Keeps the application's settings in one private object that is read from and written to a
 * settings.json file in the current working directory, and exposes each value through a static
 * property. Load must run before any property is read or set, because every accessor goes through
 * the shared instance, which is null until Load assigns it. Save stamps the running assembly's
 * version into that object and then rewrites the file. UpToDate compares that stamp with the
 * current version, and ModemConnectionString packs the six modem strings into one fixed-width
 * field.
 */
using System;
using System.Reflection;
using System.Linq;
namespace SegaSaturnPatcher
{
    public static class Settings
    {
        /// <summary>
        /// Plain property bag serialized by System.Text.Json; its property names become the JSON
        /// keys, so renaming one stops existing settings files from filling it.
        /// </summary>
        [Serializable]private class InternalSettings
        {
            public bool CueWithCCD { get; set; }
            public string ImageDirectory { get; set; }
            public string PatchDirectory { get; set; }
            public string CreatePatchDirectory { get; set; }
            public string ExtractPatchDirectory { get; set; }
            public string DriveOrderDirectory { get; set; }
            public string IPBinDirectory { get; set; }

            public double Width { get; set; }
            public double Height { get; set; }
            public bool MultiTrack { get; set; }

            public string Extension { get; set; }
            /// <summary>
            /// Filled by Save with the encoded assembly version described at UpToDate.
            /// </summary>
            public long Version { get; set; }
            public string SegaXtremeVersion { get; set; }

            public string XBandPatchDirectory { get; set; }
            public string ModemConnectionString1 { get; set; }
            public string ModemConnectionString2 { get; set; }
            public string ModemConnectionString3 { get; set; }
            public string ModemConnectionString4 { get; set; }
            public string ModemConnectionString5 { get; set; }
            public string ModemConnectionString6 { get; set; }
        }
        /// <summary>
        /// Assigned only by Load; it stays null until Load runs.
        /// </summary>
        static InternalSettings SettingsInstance;

        public static bool CueWithCCD
        {
            get => SettingsInstance.CueWithCCD;
            set => SettingsInstance.CueWithCCD = value;
        }

        public static string ImageDirectory
        {
            get => SettingsInstance.ImageDirectory;
            set => SettingsInstance.ImageDirectory = value;
        }
        public static string PatchDirectory
        {
            get => SettingsInstance.PatchDirectory;
            set => SettingsInstance.PatchDirectory = value;
        }
        public static string CreatePatchDirectory
        {
            get => SettingsInstance.CreatePatchDirectory;
            set => SettingsInstance.CreatePatchDirectory = value;
        }
        public static string ExtractPatchDirectory
        {
            get => SettingsInstance.ExtractPatchDirectory;
            set => SettingsInstance.ExtractPatchDirectory = value;
        }
        public static string DriveOrderDirectory
        {
            get => SettingsInstance.DriveOrderDirectory;
            set => SettingsInstance.DriveOrderDirectory = value;
        }

        public static string IPBinDirectory
        {
            get => SettingsInstance.IPBinDirectory;
            set => SettingsInstance.IPBinDirectory = value;
        }

        public static double Width
        {
            get => SettingsInstance.Width;
            set => SettingsInstance.Width = value;
        }

        public static double Height
        {
            get => SettingsInstance.Height;
            set => SettingsInstance.Height = value;
        }

        public static bool MultiTrack
        {
            get => SettingsInstance.MultiTrack; 
            set => SettingsInstance.MultiTrack = value; 
        }
        public static string Extension
        {
            get => SettingsInstance.Extension;
            set => SettingsInstance.Extension = value;
        }

        public static long Version
        {
            get => SettingsInstance.Version;
            set => SettingsInstance.Version = value;
        }

        public static string SegaXtremeVersion
        {
            get => SettingsInstance.SegaXtremeVersion;
            set => SettingsInstance.SegaXtremeVersion = value;
        }
        public static bool UpToDate
        {
            get => Version == long.Parse(string.Join("", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.').ToList().Select((s) => $"{int.Parse(s):D5}")));
        }

        public static string XBandPatchDirectory
        {
            get => SettingsInstance.XBandPatchDirectory;
            set => SettingsInstance.XBandPatchDirectory = value;
        }

        public static string ModemConnectionString1
        {
            // The getter trims surrounding whitespace while the setter stores the raw text, so a
            // padded value is kept in the file but read back trimmed; a null value stays null.
            get => SettingsInstance.ModemConnectionString1?.Trim();
            set => SettingsInstance.ModemConnectionString1 = value;
        }
        public static string ModemConnectionString2
        {
            get => SettingsInstance.ModemConnectionString2?.Trim();
            set => SettingsInstance.ModemConnectionString2 = value;
        }
        public static string ModemConnectionString3
        {
            get => SettingsInstance.ModemConnectionString3?.Trim();
            set => SettingsInstance.ModemConnectionString3 = value;
        }
        public static string ModemConnectionString4
        {
            get => SettingsInstance.ModemConnectionString4?.Trim();
            set => SettingsInstance.ModemConnectionString4 = value;
        }
        public static string ModemConnectionString5
        {
            get => SettingsInstance.ModemConnectionString5?.Trim();
            set => SettingsInstance.ModemConnectionString5 = value;
        }
        public static string ModemConnectionString6
        {
            get => SettingsInstance.ModemConnectionString6?.Trim();
            set => SettingsInstance.ModemConnectionString6 = value;
        }
        /// <summary>
        /// Joins the six trimmed strings with a carriage return and two NUL characters, with null
        /// entries counting as empty. The result is then padded with spaces or cut to exactly 208
        /// characters. For example, "AT" followed by five empty strings gives 2 + 5×3 = 17
        /// characters plus 191 spaces.
        /// </summary>
        public static string ModemConnectionString =>
            string.Join("\r\0\0", new string[] {ModemConnectionString1,
                                                 ModemConnectionString2,
                                                 ModemConnectionString3,
                                                 ModemConnectionString4,
                                                 ModemConnectionString5,
                                                 ModemConnectionString6,}).PadRight(208).Substring(0, 208);

        public static void Load()
        {
            // The path depends on the working directory, not on where the executable lives, so
            // starting the program from another folder reads a different file.
            var jsonPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "settings.json");
            // A missing file yields a fresh instance with default values: null strings, zero sizes
            // and false flags. The lines are rejoined with "\n" before parsing.
            SettingsInstance = System.IO.File.Exists(jsonPath) ? 
                System.Text.Json.JsonSerializer.Deserialize(string.Join("\n",System.IO.File.ReadAllLines(jsonPath)), typeof(InternalSettings)) as InternalSettings : 
                new();
        }

        public static void Save()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Written before serialization so the stamp ends up in the file that UpToDate is later
            // checked against.
            Version = long.Parse(string.Join("", version.Split('.').ToList().Select((s) => $"{int.Parse(s):D5}")));
            var json = System.Text.Json.JsonSerializer.Serialize(SettingsInstance, typeof(InternalSettings));
            var jsonPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "settings.json");
            if (System.IO.File.Exists(jsonPath)) System.IO.File.Delete(jsonPath);
            // Carriage returns are removed and the text is split on "\n", so WriteAllLines writes
            // each line with the platform's own line ending.
            System.IO.File.WriteAllLines(jsonPath, json.Replace("\r", "").Split('\n'));
        }
    }
}
