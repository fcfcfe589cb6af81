/*
 * Keeps ten numbered snapshot slots for each of three kinds (fader channel, EQ, compressor),
 * writes each slot to its own JSON file under SnapshotRootPath, and reads those files back into
 * the same slot objects. For settings persistence, PrepareForSerialize copies references to the
 * slots flagged Saved into the *Saved dictionaries, the only collections that JSON serialization
 * keeps besides the last-loaded index. On restore, CopyFrom reloads the files, deletes them, and
 * then overlays the saved entries from another container. The last-loaded fader channel index is
 * pushed to control surfaces through SurfaceManager whenever it changes or on Refresh.
 */
namespace OxygenEngine.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using GalvoRo;
    using global::OxygenEngine.Model.Eq;
    using Newtonsoft.Json;
    using OxygenEngine.Model.Compressor;
    using OxygenEngine.Plugins;
    using OxygenProxy.Logger;

    // snap shot container
    public class SnapshotContainer : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for the last-loaded fader channel slot id; 0 means no slot is loaded,
        /// because slot keys start at 1.
        /// </summary>
        private int lastLoadedFaderChannelSnapshotIndex;

        /// <summary>
        /// Raised only for LastLoadedFaderChannelSnapshotName, from the index setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public SnapshotContainer()
        {
            // The field is already 0 here, so the setter returns early and makes no surface call
            // during construction.
            this.LastLoadedFaderChannelSnapshotIndex = 0;

            // fader channel snapshots
            this.FaderChannelSnapShots = new Dictionary<int, FaderChannelSnapShotContainer>();

            // eq snapshots
            this.EqSnapShots = new Dictionary<int, EqSnapShotContainer>();

            // Compressor snapshots
            this.CompressorSnapShots = new Dictionary<int, CompressorSnapShotContainer>();

            // set up snapshot collections for up to 10 snapshots

            for (int i = 1; i <= 10; i++)
            {
                // Each kind gets a slot for every key 1 to 10, so later lookups by these ids find
                // an existing container whose contents are replaced in place.
                this.FaderChannelSnapShots.Add(i, new FaderChannelSnapShotContainer(i));
                this.EqSnapShots.Add(i, new EqSnapShotContainer(i));
                this.CompressorSnapShots.Add(i, new CompressorSnapShotContainer(i));
            }

            // These start empty and are filled only by PrepareForSerialize or by deserialization.
            FaderChannelSnapShotsSaved = new Dictionary<int, FaderChannelSnapShotContainer>();
            EqSnapShotsSaved = new Dictionary<int, EqSnapShotContainer>();
            this.CompressorSnapShotsSaved = new Dictionary<int, CompressorSnapShotContainer>();
        }

        /// <summary>
        /// Runtime-only values: they are excluded from JSON, so a deserialized container has a null
        /// root path and only the slots its constructor made.
        /// </summary>
        [JsonIgnore]
        public string SnapshotRootPath { get; set; }

        [JsonIgnore]
        public Dictionary<int, FaderChannelSnapShotContainer> FaderChannelSnapShots { get; set; }

        [JsonIgnore]
        public Dictionary<int, EqSnapShotContainer> EqSnapShots { get; set; }

        [JsonIgnore]
        public Dictionary<int, CompressorSnapShotContainer> CompressorSnapShots { get; set; }

        /// <summary>
        /// Serialized and compared, unlike the live slot dictionaries.
        /// </summary>
        public int LastLoadedFaderChannelSnapshotIndex
        {
            get => this.lastLoadedFaderChannelSnapshotIndex;

            set
            {
                // Skipping equal values keeps repeated assignments from re-notifying bindings and
                // surfaces.
                if (this.lastLoadedFaderChannelSnapshotIndex == value)
                    return;

                this.lastLoadedFaderChannelSnapshotIndex = value;

                // Notifies the name rather than the index, because the name is what depends on it.
                this.NotifyPropertyChanged(nameof(this.LastLoadedFaderChannelSnapshotName));

                // Broadcasts the new name and its assigned button; for index 0 this sends
                // "DEFAULT" and SnapShotButton.none.
                SurfaceManager.Instance.InvokeMethod("SetLoadedSnapshot", this.LastLoadedFaderChannelSnapshotName, this.GetButtonFromSnapshotId(this.lastLoadedFaderChannelSnapshotIndex));
            }
        }

        /// <summary>
        /// Resolves through the live slot dictionary, so it reflects the slot's current name.
        /// </summary>
        [JsonIgnore]
        public string LastLoadedFaderChannelSnapshotName
        {
            get
            {
                if (this.FaderChannelSnapShots.TryGetValue(this.lastLoadedFaderChannelSnapshotIndex, out FaderChannelSnapShotContainer snapshot))
                    return snapshot.Name;

                // Returned for any index with no slot, including 0 after a delete or clear.
                return "DEFAULT";
            }
        }

        /// <summary>
        /// Holds references to the live slot objects after PrepareForSerialize, not copies, and
        /// after deserialization holds the entries CopyFrom reads.
        /// </summary>
        public Dictionary<int, FaderChannelSnapShotContainer> FaderChannelSnapShotsSaved { get; set; }

        public Dictionary<int, EqSnapShotContainer> EqSnapShotsSaved { get; set; }

        public Dictionary<int, CompressorSnapShotContainer> CompressorSnapShotsSaved { get; set; }

        /// <summary>
        /// Fans the channel change out to every fader channel slot so all ten stay in step; EQ and
        /// compressor slots are not touched.
        /// </summary>
        public void AddFaderChannel(int i)
        {
            foreach (var chan in this.FaderChannelSnapShots)
            {
                chan.Value.AddFaderChannel(i);
            }
        }

        /// <summary>
        /// Same fan-out as AddFaderChannel, removing the channel from every fader channel slot.
        /// </summary>
        public void RemoveFaderChannel(int i)
        {
            foreach (var chan in this.FaderChannelSnapShots)
            {
                chan.Value.RemoveFaderChannel(i);
            }
        }

        /// <summary>
        /// Sends the same message as the index setter, but to one surface only, so a newly attached
        /// surface can be brought up to date.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetLoadedSnapshot", this.LastLoadedFaderChannelSnapshotName, this.GetButtonFromSnapshotId(this.LastLoadedFaderChannelSnapshotIndex));
        }

        // 
        //  copy the contents from one SnapshotContainer to this one, List/Dict contents are cloned
        // 
        public void CopyFrom(SnapshotContainer settingsSnapshots)
        {
            // A null source leaves everything unchanged, including the files on disk.
            if (settingsSnapshots == null)
                return;

            // Both flags stay set while files are loaded and deleted, and while ClearSnapshots
            // resets the index to 0. Loading comes first so slot contents from disk survive the
            // deletion. The saved entries copied below then override any slot they name.
            AbstractEngine.Deserializing = true;
            SurfaceManager.Instance.Deserializing = true;

            //first deserialize the container snapshots
            LoadFaderChannelSnapshots();
            LoadEqSnapshots();
            LoadCompressorSnapshots();
            //clear all the saved state
            ClearSnapshots();

            // Cleared before the index is restored, so that assignment reaches the surfaces
            // normally.
            AbstractEngine.Deserializing = false;
            SurfaceManager.Instance.Deserializing = false;

            // and restore the saved state

            // last loaded snapshot index
            if (settingsSnapshots.LastLoadedFaderChannelSnapshotIndex != 0)
                this.LastLoadedFaderChannelSnapshotIndex = settingsSnapshots.LastLoadedFaderChannelSnapshotIndex;

            // fader channel snap shots
            if (settingsSnapshots.FaderChannelSnapShotsSaved != null)
            {
                // Ids missing from the live dictionary are ignored, so a saved entry for, say, id
                // 11 is dropped.
                foreach (int id in settingsSnapshots.FaderChannelSnapShotsSaved.Keys)
                {
                    if (this.FaderChannelSnapShots.ContainsKey(id))
                    {
                        this.FaderChannelSnapShots[id].CopyFrom(settingsSnapshots.FaderChannelSnapShotsSaved[id]);
                    }
                }
            }

            // eq snap shots
            if (settingsSnapshots.EqSnapShotsSaved != null)
            {
                foreach (int id in settingsSnapshots.EqSnapShotsSaved.Keys)
                {
                    if (this.EqSnapShots.ContainsKey(id))
                    {
                        this.EqSnapShots[id].CopyFrom(settingsSnapshots.EqSnapShotsSaved[id]);
                    }
                }
            }

            // Compressor snap shots
            if (settingsSnapshots.CompressorSnapShotsSaved != null)
            {
                foreach (int id in settingsSnapshots.CompressorSnapShotsSaved.Keys)
                {
                    if (this.CompressorSnapShots.ContainsKey(id))
                    {
                        this.CompressorSnapShots[id].CopyFrom(settingsSnapshots.CompressorSnapShotsSaved[id]);
                    }
                }
            }
        }

        // 
        //  compares each snapshot
        // 
        //  returns TRUE if all equal, FALSE if any not equal
        // 
        public virtual bool CompareTo(SnapshotContainer settingsSnapshots)
        {
            // A null source, or a different last-loaded index, is enough to report a difference.
            if (settingsSnapshots == null)
                return false;
            else if (settingsSnapshots.LastLoadedFaderChannelSnapshotIndex != this.LastLoadedFaderChannelSnapshotIndex)
                return false;

            // fader channel snap shots
            if (settingsSnapshots.FaderChannelSnapShotsSaved != null)
            {
                // Only ids present in both containers are compared; a live slot with no saved
                // counterpart, or a null saved dictionary, does not count as a difference.
                foreach (int id in settingsSnapshots.FaderChannelSnapShotsSaved.Keys)
                {
                    if (this.FaderChannelSnapShots.ContainsKey(id))
                        if (!this.FaderChannelSnapShots[id].CompareTo(settingsSnapshots.FaderChannelSnapShotsSaved[id]))
                            return false;
                }
            }

            // eq snap shots
            if (settingsSnapshots.EqSnapShotsSaved != null)
            {
                foreach (int id in settingsSnapshots.EqSnapShotsSaved.Keys)
                {
                    if (this.EqSnapShots.ContainsKey(id))
                        if (!this.EqSnapShots[id].CompareTo(settingsSnapshots.EqSnapShotsSaved[id]))
                            return false;
                }
            }

            // Compressor snap shots
            if (settingsSnapshots.CompressorSnapShotsSaved != null)
            {
                foreach (int id in settingsSnapshots.CompressorSnapShotsSaved.Keys)
                {
                    // The compressor comparison passes true as its second argument, unlike
                    // GetLoadedSnapshot, which passes false.
                    if (this.CompressorSnapShots.ContainsKey(id))
                        if (!this.CompressorSnapShots[id].CompareTo(settingsSnapshots.CompressorSnapShotsSaved[id], true))
                            return false;
                }
            }

            // Reached when the index matches and no compared slot differed.
            return true;
        }

        /// <summary>
        /// Call before serializing this object, because the live slot dictionaries are JsonIgnore'd
        /// and only the *Saved dictionaries get written.
        /// </summary>
        public void PrepareForSerialize()
        {
            //fader channel
            this.FaderChannelSnapShotsSaved.Clear();

            if (this.FaderChannelSnapShots != null)
            {
                foreach (int i in this.FaderChannelSnapShots.Keys)
                {
                    // Only slots flagged Saved are kept; for example, if slots 2 and 7 are saved,
                    // FaderChannelSnapShotsSaved ends with keys 2 and 7.
                    if (this.FaderChannelSnapShots[i].Saved)
                        this.FaderChannelSnapShotsSaved.Add(i, this.FaderChannelSnapShots[i]);
                }
            }

            //eq
            this.EqSnapShotsSaved.Clear();

            if (this.EqSnapShots != null)
            {
                foreach (int i in this.EqSnapShots.Keys)
                {
                    if (this.EqSnapShots[i].Saved)
                        this.EqSnapShotsSaved.Add(i, this.EqSnapShots[i]);
                }
            }

            //compressor
            this.CompressorSnapShotsSaved.Clear();

            if (this.CompressorSnapShots != null)
            {
                foreach (int ix in this.CompressorSnapShots.Keys)
                {
                    if (this.CompressorSnapShots[ix].Saved)
                        this.CompressorSnapShotsSaved.Add(ix, this.CompressorSnapShots[ix]);
                }
            }
        }

        /// <summary>
        /// The index must be an existing slot key, or the dictionary lookup throws; index 3 is
        /// written to "FaderChannel03.json".
        /// </summary>
        public void SaveFaderChannelSnapshot(int index)
        {
            var file = Path.Combine(this.SnapshotRootPath, "FaderChannel" + index.ToString("00") + ".json");
            this.SerializeSnapshot(file, this.FaderChannelSnapShots[index]);
        }

        /// <summary>
        /// Removes the file and, if this slot is the loaded one, resets the index to 0, which
        /// notifies surfaces. The in-memory slot keeps its contents.
        /// </summary>
        public void DeleteFaderChannelSnapshot(int index)
        {
            var file = Path.Combine(this.SnapshotRootPath, "FaderChannel" + index.ToString("00") + ".json");

            if (File.Exists(file))
                File.Delete(file);

            if (index == LastLoadedFaderChannelSnapshotIndex)
                this.LastLoadedFaderChannelSnapshotIndex = 0;
        }

        public void SaveEqSnapshot(int index)
        {
            var file = Path.Combine(this.SnapshotRootPath, "Eq" + index.ToString("00") + ".json");
            this.SerializeSnapshot(file, this.EqSnapShots[index]);
        }

        /// <summary>
        /// Unlike the fader channel delete, this replaces the slot with a fresh container of the
        /// same id, so the in-memory contents are discarded too.
        /// </summary>
        public void DeleteEqSnapshot(int index)
        {
            this.EqSnapShots[index] = new EqSnapShotContainer(index);

            var file = Path.Combine(this.SnapshotRootPath, "Eq" + index.ToString("00") + ".json");

            if (File.Exists(file))
                File.Delete(file);
        }

        public void SaveCompressorSnapshot(int index)
        {
            var file = Path.Combine(this.SnapshotRootPath, "Compressor" + index.ToString("00") + ".json");
            this.SerializeSnapshot(file, this.CompressorSnapShots[index]);
        }

        /// <summary>
        /// Resets the slot to a fresh container, then removes its file, in the same way as
        /// DeleteEqSnapshot.
        /// </summary>
        public void DeleteCompressorSnapshot(int index)
        {
            this.CompressorSnapShots[index] = new CompressorSnapShotContainer(index);

            var file = Path.Combine(this.SnapshotRootPath, "Compressor" + index.ToString("00") + ".json");

            if (File.Exists(file))
                File.Delete(file);
        }

        /// <summary>
        /// Reads FaderChannelNN.json for each slot id; slots without a file keep their current
        /// contents.
        /// </summary>
        public void LoadFaderChannelSnapshots()
        {
            // copy the keys to avoid a collection edit during iteration exception
            int[] keys = new int[this.FaderChannelSnapShots.Count];
            // The copy keeps iteration independent of the dictionary while slots are updated.
            this.FaderChannelSnapShots.Keys.CopyTo(keys, 0);

            foreach (int i in keys)
            {
                var file = Path.Combine(this.SnapshotRootPath, "FaderChannel" + i.ToString("00") + ".json");

                if (!File.Exists(file))
                {
                    continue;
                }

                var json = string.Empty;

                try
                {
                    using (StreamReader sr = new StreamReader(file))
                    {
                        json = sr.ReadToEnd();
                    }

                    // TypeNameHandling.Auto matches SerializeSnapshot, so type names written for
                    // derived members resolve on read. CopyFrom fills the existing slot instead of
                    // replacing it, so references held elsewhere, such as in the *Saved
                    // dictionaries, stay valid.
                    this.FaderChannelSnapShots[i].CopyFrom(JsonConvert.DeserializeObject<FaderChannelSnapShotContainer>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
                }
                catch (Exception ex)
                {
                    // A bad or unreadable file is logged and skipped; the remaining slots still
                    // load.
                    EngineLogger.AddLog(ENUM_LogType.ERROR_, $"Error loading Snapshot {file} : {ex.Message}");
                }
            }
        }

        public void LoadEqSnapshots()
        {
            // copy the keys to avoid a collection edit during iteration exception
            int[] keys = new int[this.EqSnapShots.Count];
            this.EqSnapShots.Keys.CopyTo(keys, 0);

            foreach (int i in keys)
            {
                var file = Path.Combine(this.SnapshotRootPath, "Eq" + i.ToString("00") + ".json");

                if (!File.Exists(file))
                {
                    continue;
                }

                var json = string.Empty;

                try
                {
                    using (StreamReader sr = new StreamReader(file))
                    {
                        json = sr.ReadToEnd();
                    }

                    this.EqSnapShots[i].CopyFrom(JsonConvert.DeserializeObject<EqSnapShotContainer>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR_, $"Error loading Snapshot {file} : {ex.Message}");
                }
            }
        }

        public void LoadCompressorSnapshots()
        {
            // copy the keys to avoid a collection edit during iteration exception
            int[] keys = new int[this.CompressorSnapShots.Count];
            this.CompressorSnapShots.Keys.CopyTo(keys, 0);

            foreach (int i in keys)
            {
                var file = Path.Combine(this.SnapshotRootPath, "Compressor" + i.ToString("00") + ".json");

                if (!File.Exists(file))
                {
                    continue;
                }

                var json = string.Empty;

                try
                {
                    using (StreamReader sr = new StreamReader(file))
                    {
                        json = sr.ReadToEnd();
                    }

                    this.CompressorSnapShots[i].CopyFrom(JsonConvert.DeserializeObject<CompressorSnapShotContainer>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR_, $"Error loading Snapshot {file} : {ex.Message}");
                }
            }
        }

        // clears the currently loaded snapshot index and deletes the stored snapshot files
        public void ClearSnapshots()
        {
            // Runs the index setter, so surfaces are told about "DEFAULT" unless the index was
            // already 0.
            this.LastLoadedFaderChannelSnapshotIndex = 0;

            try
            {
                // Deletes every .json file in the directory, not only the snapshot names. A null
                // root path or a missing directory throws here, and the error is logged instead of
                // propagated.
                var dictory = new DirectoryInfo(this.SnapshotRootPath);
                FileInfo[] files = dictory.GetFiles("*.json");
                foreach (FileInfo file in files)
                    file.Delete();
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR_, $"Error deleting Snapshots : {ex.Message}");
            }
        }

        // 
        //  clears any snapshots assigned to the passed 'button'
        // 
        public void ClearSnapshotAssignedButton(SnapShotButton button)
        {
            // copy the keys to avoid a collection edit during iteration exception
            int[] keys = new int[this.FaderChannelSnapShots.Count];
            this.FaderChannelSnapShots.Keys.CopyTo(keys, 0);

            foreach (int i in keys)
            {
                // Several slots could hold the same button, so every match is reset to none, not
                // just the first.
                if (this.FaderChannelSnapShots[i].SnapShotButton == button)
                    this.FaderChannelSnapShots[i].SnapShotButton = SnapShotButton.none;
            }
        }

        // 
        //  get the snapshot for the supplied button
        // 
        public int GetSnapshotIndexFromButton(SnapShotButton button)
        {
            // copy the keys to avoid a collection edit during iteration exception
            int[] keys = new int[this.FaderChannelSnapShots.Count];
            this.FaderChannelSnapShots.Keys.CopyTo(keys, 0);

            foreach (int i in keys)
            {
                // Requires Saved as well, so a button on an unsaved slot does not resolve; the
                // first match found while enumerating wins.
                if (this.FaderChannelSnapShots[i].SnapShotButton == button && this.FaderChannelSnapShots[i].Saved)
                    return i;
            }

            // -1 means no saved fader channel slot has this button.
            return -1;
        }

        /// <summary>
        /// Returns SnapShotButton.none for unknown ids, including 0.
        /// </summary>
        public SnapShotButton GetButtonFromSnapshotId(int id)
        {
            if (!this.FaderChannelSnapShots.TryGetValue(id, out FaderChannelSnapShotContainer snap))
                return SnapShotButton.none;

            return snap.SnapShotButton;
        }

        public ISnapShotContainer GetLoadedSnapshot(EqSettings eq)
        {
            // Finds the first saved EQ slot whose settings equal the given ones, using CompareTo
            // with false; returns null when none match.
            var res = this.EqSnapShots.Values.FirstOrDefault<EqSnapShotContainer>(x => x.Saved && x.Eq.CompareTo(eq, false));
            return res;
        }

        /// <summary>
        /// Compressor counterpart of the EQ overload, with the same Saved requirement and a null
        /// result when no slot matches.
        /// </summary>
        public ISnapShotContainer GetLoadedSnapshot(ICompressorSettings comp)
        {
            var res = this.CompressorSnapShots.Values.FirstOrDefault<CompressorSnapShotContainer>(x => x.Saved && x.Compressor.CompareTo(comp, false));
            return res;
        }

        /// <summary>
        /// With no argument, CallerMemberName supplies the calling member's name.
        /// </summary>
        internal void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // 
        //  serializes the passed 'object'
        // 
        private void SerializeSnapshot(string snapShotFilePath, ISnapShotContainer obj)
        {
            // Any failure from the directory, delete, serialize or write steps is logged, not
            // thrown, so callers cannot tell whether the file was written.
            try
            {
                //make sure there is a SnapshotRootPath
                if (string.IsNullOrEmpty(this.SnapshotRootPath))
                    return;

                //make sure the snapshot storage directory exists
                if (!Directory.Exists(this.SnapshotRootPath))
                    Directory.CreateDirectory(this.SnapshotRootPath);

                //if snapshot file already exists delete it first
                if (File.Exists(snapShotFilePath))
                    File.Delete(snapShotFilePath);

                //serialize the snapshot to the above path
                string json = JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

                // An empty result writes nothing, so the file deleted above stays absent.
                if (string.IsNullOrEmpty(json))
                    return;

                // The writer overwrites the target path; the using block disposes it even if Write
                // throws.
                using (StreamWriter sw = new StreamWriter(snapShotFilePath))
                {
                    sw.Write(json);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR_, $"Error saving Snapshot {snapShotFilePath} : {ex.Message}");
            }
        }
    }
}
