/*
 * Keeps the enabled flag of each source and output, keyed by name, in an indented JSON file. The
 * constructor loads the file when it exists, and SaveToFile writes the current lists back. The
 * Check methods add unknown names to the lists in memory only; those additions reach disk when
 * SaveToFile is next called.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace OxygenEngine
{
    public class EngineSettings
    {
        string settingsFile;
        public EngineSettings() : this(string.Empty) { }
        public EngineSettings(string settingsFile)
        {
            SourcesList = new List<EngineEntitySettings>();
            OutputsList = new List<EngineEntitySettings>();

            this.settingsFile = settingsFile;
            ReadFile();
        }

        public List<EngineEntitySettings> SourcesList { get; set; }
        public List<EngineEntitySettings> OutputsList { get; set; }

        public void SaveToFile()
        {
            // Saving is skipped when the file's directory does not exist.
            string directory = Path.GetDirectoryName(settingsFile);
            if (string.IsNullOrEmpty(settingsFile) || (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)))
                return;

            // Only the public lists are serialized; the file path is a private field and is not
            // written.
            string json = JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(settingsFile, json);
        }

        public void ReadFile()
        {
            if (!File.Exists(settingsFile))
                return;

            string jsonString = File.ReadAllText(settingsFile);
            // The loaded lists replace the current ones wholesale.
            var sett = JsonSerializer.Deserialize<EngineSettings>(jsonString);

            SourcesList = sett.SourcesList;
            OutputsList = sett.OutputsList;
        }

        /// <summary>
        /// Returns true when the output should be hidden. Unknown names are added disabled and
        /// return true, and known ones return true unless they are enabled.
        /// </summary>
        public bool CheckOutputBrowlist(string guid)
        {
            EngineEntitySettings conf = OutputsList.FirstOrDefault(x => x.Name == guid);
            if(conf == null)
            {
                OutputsList.Add(new EngineEntitySettings(guid));
                return true;
            }

            return !conf.Enabled;
        }

        /// <summary>
        /// The first source ever added is enabled and returns false, while later unknown sources
        /// are added disabled. Example: from an empty list, "A" is enabled and shown, then "B" is
        /// added and hidden.
        /// </summary>
        public bool CheckSourceBrowlist(string guid)
        {
            EngineEntitySettings conf = SourcesList.FirstOrDefault(x => x.Name == guid);
            if (conf == null)
            {
                conf = new EngineEntitySettings(guid);
                SourcesList.Add(conf);
                if(SourcesList.Count == 1)
                {
                    conf.Enabled = true;
                    return false;
                }

                return true;
            }

            return !conf.Enabled;
        }
    }

    public class EngineEntitySettings
    {
        public string Name { get; set; } = string.Empty;
        public bool Enabled { get; set; } = false;

        public EngineEntitySettings(string name)
        {
            this.Name = name;
        }

        
    }
}
