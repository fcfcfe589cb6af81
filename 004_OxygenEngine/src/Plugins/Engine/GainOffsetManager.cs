/*
 * Stores gain, pre-amp and output offsets per mixer entity and writes them to, or reads them from,
 * an indented JSON file keyed by each entity's Guid. Save copies the three dictionaries into an
 * OffsetsContainer and replaces the file. Load reads the file and copies values back only into
 * entries whose entity is already a key. The dictionaries must therefore be filled with entities
 * before Load is called.
 */
using GalvoRo;
using OxygenEngine.Model.Sources;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace OxygenEngine.Plugins.Engine
{
    public class GainOffsetManager
    {
        public Dictionary<Source, double> SourceGainOffsets { get; private set; } = new Dictionary<Source, double>();
        public Dictionary<Source, double> SourcePreAmpOffsets { get; private set; } = new Dictionary<Source, double>();
        public Dictionary<IMixerEntity, double> OutGainOffsets { get; private set; } = new Dictionary<IMixerEntity, double>();

        /// <summary>
        /// Returns false and changes nothing if the file text is empty, otherwise true. File
        /// entries with no matching entity are skipped. For example, a stored key with value 3.5
        /// and no entity with that Guid leaves every dictionary as it was.
        /// </summary>
        public bool Load(string filePath)
        {
            string jsonStr = File.ReadAllText(filePath);
            if (string.IsNullOrEmpty(jsonStr))
            {
                EngineLogger.AddLog(ENUM_LogType.WARNING, "Offset file is empty, fill with defaults");
                return false;
            }
            var container = JsonSerializer.Deserialize<OffsetsContainer>(jsonStr);
            foreach(var gain in container.SourceGains)
            {
                // Linear scan over the existing keys, taking the first entity whose Guid equals
                // the stored key.
                var correspondingSource = SourceGainOffsets.Keys.FirstOrDefault(x => x.Guid.Equals(gain.Key));
                if (correspondingSource != null)
                    SourceGainOffsets[correspondingSource] = gain.Value;
            }

            foreach (var gain in container.SourcePreAmps)
            {
                var correspondingSource = SourcePreAmpOffsets.Keys.FirstOrDefault(x => x.Guid.Equals(gain.Key));
                if (correspondingSource != null)
                    SourcePreAmpOffsets[correspondingSource] = gain.Value;
            }

            foreach (var gain in container.OutGains)
            {
                var correspondingEntity = OutGainOffsets.Keys.FirstOrDefault(x => x.Guid.Equals(gain.Key));
                if (correspondingEntity != null)
                    OutGainOffsets[correspondingEntity] = gain.Value;
            }
            return true;
        }

        /// <summary>
        /// Any existing file is deleted first, so the written file holds only the offsets currently
        /// in memory.
        /// </summary>
        public void Save(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);

            var container = new OffsetsContainer();
            foreach (var gainOffset in SourceGainOffsets)
                container.SourceGains.Add(gainOffset.Key.Guid, gainOffset.Value);
            foreach (var gainOffset in SourcePreAmpOffsets)
                container.SourcePreAmps.Add(gainOffset.Key.Guid, gainOffset.Value);
            foreach (var gainOffset in OutGainOffsets)
                container.OutGains.Add(gainOffset.Key.Guid, gainOffset.Value);

            string jsonStr = JsonSerializer.Serialize(container, new JsonSerializerOptions() { WriteIndented = true });
            File.WriteAllText(filePath, jsonStr);
        }
    }

    /// <summary>
    /// Serialized shape of the offsets file. Each dictionary maps a Guid to its offset, and the
    /// property names become the JSON object names.
    /// </summary>
    class OffsetsContainer
    {
        public Dictionary<string, double> SourceGains { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> SourcePreAmps { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> OutGains { get; set; } = new Dictionary<string, double>();
    }
}
