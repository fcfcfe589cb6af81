/*
 * Keeps a mixer's reflection-built property dictionary, its menu node tree and its property
 * command set in step with the mixer, and writes the tree and range values as JSON files into an
 * "engine" subfolder of the temp root. The constructor subscribes to four mixer events and Dispose
 * detaches the same four. Initialize must run before property lookups and channel handlers, and
 * InitializeAPI fills the tree, command set and channels node that the node handlers and dumps
 * depend on. Channel add and remove handlers and the background API save share apiLock, so the
 * command set is not serialized while a channel's properties, nodes and commands are being
 * changed.
 */
using GalvoRo;
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Model.Settings;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using OxygenUpdater;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model
{
    public class MixerPropertyInstance : IMixerPropertyInstance, IDisposable
    {
        /// <summary>
        /// Set by Initialize and passed to every ReflectionHelper call that builds channel
        /// properties, nodes or commands.
        /// </summary>
        private Product product;
        private Mixer mixer = null;
        /// <summary>
        /// Property infos keyed by path; stays null until Initialize, and grows or shrinks as fader
        /// channels are added or removed.
        /// </summary>
        private Dictionary<string, MixerPropertyInfo> propsMixer = null;
        /// <summary>
        /// Stays null until InitializeAPI succeeds or LoadAPI builds it on demand; most methods
        /// return early while it is null.
        /// </summary>
        private PropertyCommands pCommands = null;
        private Node rMenuTree = null;
        /// <summary>
        /// Parent node of the per-channel nodes; channel nodes are found among its direct children
        /// by Name.
        /// </summary>
        private Node channelsNode = null;
        /// <summary>
        /// Read once at construction; GetTempEngineFolder builds the "engine" folder under it on
        /// each call.
        /// </summary>
        private string tmpStatesPath = ProxyHelper.GetTempRootFolder();
        private readonly object apiLock = new object();

        /// <summary>
        /// A null mixer leaves the instance inert: no events are attached, and Initialize, Dispose
        /// and the channel helpers return early.
        /// </summary>
        public MixerPropertyInstance(Mixer mixer)
        {
            this.mixer = mixer;

            if (this.mixer == null)
                return;

            this.mixer.MixerAddFaderChannel += Mixer_AddFaderChannel;
            this.mixer.MixerRemoveFaderChannel += Mixer_RemoveFaderChannel;
            this.mixer.GetAPICommands += Mixer_GetAPICommands;
            this.mixer.SystemState.FileSaveRequest += SystemState_FileSaveRequest;
        }

        /// <summary>
        /// Returns false when there is no mixer or reflection yields no dictionary; a second call
        /// replaces the dictionary, dropping channel properties added since.
        /// </summary>
        public bool Initialize(Product product)
        {
            if (mixer == null)
                return false;

            this.product = product;
            this.propsMixer = ReflectionHelper.GetProperties(product, mixer);

            return (propsMixer != null);
        }

        public bool ContainsKey(string key)
        {
            if (propsMixer == null)
                return false;

            return propsMixer.ContainsKey(key);
        }

        /// <summary>
        /// Returns null only before Initialize; once the dictionary exists, a missing key throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        public MixerPropertyInfo Get(string key)
        {
            if (propsMixer == null)
                return null;

            return propsMixer[key];
        }

        public void Dispose()
        {
            if (mixer == null)
                return;

            mixer.MixerAddFaderChannel -= Mixer_AddFaderChannel;
            mixer.MixerRemoveFaderChannel -= Mixer_RemoveFaderChannel;
            mixer.GetAPICommands -= Mixer_GetAPICommands;
            mixer.SystemState.FileSaveRequest -= SystemState_FileSaveRequest;
        }

        public bool InitializeAPI()
        {

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI START");

            // On failure the tree and command set are left as the helper returns them, and
            // channelsNode is not set.
            if (!ReflectionHelper.TryGetPropertyCommands(mixer, SystemHelper.MixerVersion.Product, out rMenuTree, out pCommands))
                return false;

            // Channels node path
            object[] attributes = mixer.GetType().GetProperty("FaderChannels").GetCustomAttributes(typeof(PathAttribute), false);
            string pathChannels = string.Empty;

            if (attributes.Length > 0 && (attributes[attributes.Length - 1] as PathAttribute) != null)
                pathChannels = (attributes[attributes.Length - 1] as PathAttribute).FullPath;

            channelsNode = ReflectionHelper.FindNodeFromFullPath(rMenuTree, pathChannels);

            // Success also requires both JSON dumps to be written.
            return InitializeAPIDumpTreeAndCommands();
        }

        /// <summary>
        /// Returns the engine subfolder, creating it when absent, or an empty string on any
        /// failure. A missing root is created only on Windows; elsewhere an error is shown and
        /// nothing is created.
        /// </summary>
        public string GetTempEngineFolder()
        {
            string tempFolder = string.Empty;

            if (string.IsNullOrEmpty(tmpStatesPath))
                return tempFolder;

            if (!Directory.Exists(tmpStatesPath))
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    Directory.CreateDirectory(tmpStatesPath);
                else
                {
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, "Tmp folder does not exist");
                    return tempFolder;
                }
            }

            tempFolder = ProxyHelper.CombineFolder(tmpStatesPath, "engine");

            try
            {
                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);
            }
            catch
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, "Cannot create " + tempFolder);
                tempFolder = string.Empty;
            }

            return tempFolder;
        }

        /// <summary>
        /// Patches the menu tree and range values after a proxy message, then rewrites both dumps.
        /// The Id is tested for "DisplayName" before "Enabled", so an Id containing both takes the
        /// display-name branch; any other Id only triggers the re-dump. Only the first body entry
        /// is read.
        /// </summary>
        public bool InitializeApiUpdate(ProxyMessage message)
        {
            if (rMenuTree == null)
                return false;

            if (pCommands == null)
                return false;

            AbstractMixerEntity entity = message.Parent as AbstractMixerEntity;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeApiUpdate START");

            ProxyBody body = message.Body[0];

            // Change node name if mixer displayname change
            if (message.Id.Contains("DisplayName"))
            {
                Node findedNode = ReflectionHelper.FindFirstNodeByParent(rMenuTree, message.Parent);

                if (findedNode == null)
                    return false;

                // With node Text "Ch 1", a value of "Ch 1" clears TextExtra, while "Vocals" stores
                // "Vocals" there as the extra text.
                if (findedNode.Text == body.Value.ToString())
                    findedNode.TextExtra = "";
                else
                    findedNode.TextExtra = body.Value.ToString();

                // Refreshed after the text change so the node's full path reflects the new name.
                findedNode.RefreshFullPath();

                // refresh display name in RangeValue
                if (entity != null)
                {
                    // Only ranges flagged RefreshRangeOnApiReinit are touched, and only entries
                    // whose ValueName and Value both equal the entity's Guid get the new display
                    // name.
                    foreach (PropertyRangeValues range in pCommands.RangeValues)
                    {
                        if (!range.RefreshRangeOnApiReinit)
                            continue;

                        foreach (PropertyRangeValue value in range.Range)
                        {
                            if (string.IsNullOrEmpty(value.ValueName))
                                continue;

                            if (!value.ValueName.Equals(entity.Guid))
                                continue;

                            if (value.Value.Equals(entity.Guid))
                                value.DisplayName = body.Value.ToString();
                        }
                    }
                }

            }
            // Update node Enable if changed
            else if (message.Id.Contains("Enabled"))
            {
                if (entity != null)
                {
                    Node n = ReflectionHelper.FindFirstNodeByParent(rMenuTree, message.Parent);
                    if (n != null)
                        n.RefreshFullPath();

                    foreach (PropertyRangeValues range in pCommands.RangeValues)
                    {
                        if (!range.RefreshRangeOnApiReinit)
                            continue;

                        foreach (PropertyRangeValue value in range.Range)
                        {
                            if (string.IsNullOrEmpty(value.ValueName))
                                continue;

                            if (!value.ValueName.Equals(entity.Guid))
                                continue;

                            bool isEnabled;
                            object o = body.Value;
                            // A non-bool body value leaves Enabled unchanged on every matching
                            // entry.
                            if (o is bool)
                            {
                                isEnabled = (bool)o;
                                value.Enabled = isEnabled;
                            }
                        }
                    }
                }
            }

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeApiUpdate done menu update");

            return InitializeAPIDumpTreeAndCommands();
        }

        #region Events

        /// <summary>
        /// Properties are added before nodes and commands, then both dumps are rewritten, all under
        /// apiLock so a background SaveAPI cannot serialize pCommands halfway through.
        /// </summary>
        private void Mixer_AddFaderChannel(int id, FaderChannel ch)
        {
            lock (apiLock)
            {
                AddFaderChannelProperties(id, ch);
                AddFaderChannelNodes(id, ch);

                InitializeAPIDumpTreeAndCommands();
            }
        }

        private void AddFaderChannelNodes(int id, FaderChannel ch)
        {
            if (pCommands == null)
                return;

            if (channelsNode == null)
                return;

            if (ch == null)
                return;

            if (mixer == null || mixer.FaderChannels == null)
                return;

            // Find mother node
            string fullPath = ".FaderChannels." + id.ToString();
            ReflectionHelper.AddNodes(channelsNode, ch, fullPath, product);

            // Create property range values for Dropdown Menu Node
            Node topNode = GetChannelNodeFromPath(ch.DisplayName);

            if (topNode == null)
                return;

            PropertyCommands pc = ReflectionHelper.GetPropertyCommands(topNode, ch, product);
            if (pc != null)
                pCommands.Add(pc);
            pc = null;
        }

        private void AddFaderChannelProperties(int id, FaderChannel ch)
        {
            if (mixer == null || mixer.FaderChannels == null)
                return;

            // Find mother node 
            string fullPath = ".FaderChannels." + id.ToString();

            Dictionary<string, MixerPropertyInfo> props = ReflectionHelper.GetProperties(product, ch, fullPath);

            if (props == null)
                return;

            // Keys already present are kept and the duplicate is skipped, so a re-added channel
            // never overwrites an existing entry. Assumes Initialize has created the dictionary.
            foreach (var p in props)
            {
                if (propsMixer.ContainsKey(p.Key))
                    continue;

                propsMixer.Add(p.Key, p.Value);
            }

            props = null;
        }

        /// <summary>
        /// Mirrors the add handler: properties, then nodes and commands, then the re-dump, under
        /// the same lock.
        /// </summary>
        private void Mixer_RemoveFaderChannel(int id, FaderChannel ch)
        {
            lock (apiLock)
            {
                RemoveFaderChannelProperties(id, ch);
                RemoveFaderChannelNodes(id, ch);

                InitializeAPIDumpTreeAndCommands();
            }
        }

        private void RemoveFaderChannelProperties(int id, FaderChannel ch)
        {
            if (mixer == null || mixer.FaderChannels == null)
                return;

            // Find mother node
            string fullPath = ".FaderChannels." + id.ToString();

            // The keys to remove are regenerated from the channel with the same
            // ".FaderChannels.<id>" prefix used when it was added; keys not present are ignored.
            Dictionary<string, MixerPropertyInfo> props = ReflectionHelper.GetProperties(product, ch, fullPath);

            if (props == null)
                return;


            foreach (var p in props)
            {
                if (!propsMixer.ContainsKey(p.Key))
                    continue;

                propsMixer.Remove(p.Key);
            }

            props = null;
        }

        private void RemoveFaderChannelNodes(int id, FaderChannel ch)
        {
            if (channelsNode == null)
                return;

            if (pCommands == null)
                return;

            if (ch == null)
                return;

            // Find mother node
            Node topNode = GetChannelNodeFromPath(ch.DisplayName);

            if (topNode == null)
                return;

            // The node is detached first; commands are then rebuilt from the detached node and
            // passed to pCommands.Remove.
            channelsNode.Nodes.Remove(topNode);

            PropertyCommands pc = ReflectionHelper.GetPropertyCommands(topNode, ch, product);
            if (pc != null)
                pCommands.Remove(pc);
            pc = null;
        }

        /// <summary>
        /// Answers the mixer's command request with the refreshed commands for the given keys as
        /// compact JSON, or an empty string without a command set.
        /// </summary>
        private string Mixer_GetAPICommands(string[] keys)
        {
            return GetAPIs(keys, true);
        }

        /// <summary>
        /// filePath is matched exactly against three file names; anything else, including a name
        /// with a folder prefix, is reported as not managed. Non-empty requests always write
        /// compact JSON.
        /// </summary>
        private void SystemState_FileSaveRequest(string filePath)
        {
            string tempFolder = string.Empty;

            Formatting f = Formatting.Indented;

            if (string.IsNullOrWhiteSpace(filePath))
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, "File path is null or empty");
            }
            else
            {
                tempFolder = GetTempEngineFolder();

                if (string.IsNullOrEmpty(tempFolder))
                    return;

                f = Formatting.None;

                if (string.Compare(filePath, "dump_api.json") == 0)
                {
                    // dump_api.json is always regenerated in the background: deleted, then
                    // rewritten from the refreshed command set, and this call returns before the
                    // write finishes.
                    tempFolder = Path.Combine(tempFolder, "dump_api.json");
                    // Save API content in another thread
                    SaveAPIAsync(tempFolder, f);
                }
                else if (string.Compare(filePath, "dump_api_menu.json") == 0)
                {
                    tempFolder = Path.Combine(tempFolder, "dump_api_menu.json");

                    // The menu and range dumps are written only when the file does not exist yet,
                    // since the add, remove and update paths already keep them current.
                    if (!File.Exists(tempFolder) && rMenuTree != null)
                        DumpAPI(tempFolder, SerializeObjectAPI(rMenuTree, f));

                }
                else if (string.Compare(filePath, "dump_api_rangevalues.json") == 0)
                {
                    tempFolder = Path.Combine(tempFolder, "dump_api_rangevalues.json");

                    if (!File.Exists(tempFolder) && pCommands != null)
                        DumpAPI(tempFolder, SerializeObjectAPI(pCommands.RangeValues, f));
                }
                else
                {
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, filePath + " is not managed");
                }
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// Writes the menu tree, then the range values, each as compact JSON, stopping at the first
        /// failure. A failed range write leaves the new menu file in place. An empty serialization,
        /// as with a null tree, counts as failure.
        /// </summary>
        private bool InitializeAPIDumpTreeAndCommands()
        {
            if (pCommands == null)
                return false;

            string tempFolder = GetTempEngineFolder();

            if (string.IsNullOrEmpty(tempFolder))
                return false;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI done GetTempEngineFolder");

            string a = SerializeObjectAPI(rMenuTree, Formatting.None);
            if (string.IsNullOrEmpty(a))
                return false;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI done SerializeObjectAPI");

            if (!DumpAPI(Path.Combine(tempFolder, "dump_api_menu.json"), a))
                return false;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI done DumpAPI menu");

            a = SerializeObjectAPI(pCommands.RangeValues, Formatting.None);
            if (string.IsNullOrEmpty(a))
                return false;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI done SerializeObjectAPI");

            if (!DumpAPI(Path.Combine(tempFolder, "dump_api_rangevalues.json"), a))
                return false;

            EngineLogger.AddLog(ENUM_LogType.Local, "InitializeAPI done DumpAPI range");

            return true;
        }

        /// <summary>
        /// Concatenates pCommands.Find results in key order; a command matched by several keys
        /// appears once per key.
        /// </summary>
        private string GetAPIs(string[] keys, bool refresh)
        {
            string a = string.Empty;
            if (pCommands == null)
                return a;

            List<PropertyCommand> pcl = new List<PropertyCommand>();

            for (int i = 0; i < keys.Length; i++)
                pcl.AddRange(pCommands.Find(keys[i], refresh));

            if (pcl == null)
                return a;

            a = SerializeObjectAPI(pcl, Formatting.None);
            pcl = null;

            return a;
        }

        /// <summary>
        /// Errors are logged and swallowed so the save that follows still runs.
        /// </summary>
        private void DeleteAPI(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return;

            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error deleting API file " + fileName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The task is not awaited: failures only reach the log, and the "started" entry is logged
        /// before the file is written.
        /// </summary>
        private void SaveAPIAsync(string fileName, Formatting formatting)
        {
            Action act = new Action(() =>
            {
                DeleteAPI(fileName);

                SaveAPI(fileName, formatting);
            });
            Task.Run(act);
            EngineLogger.AddLog(ENUM_LogType.Info, "Save API async started.");
        }

        /// <summary>
        /// Only LoadAPI runs under apiLock, so the disk write does not hold up channel handlers.
        /// </summary>
        private void SaveAPI(string fileName, Formatting formatting)
        {
            if (mixer == null)
                return;

            try
            {
                string content;
                lock (apiLock)
                    content = LoadAPI(formatting);

                if (string.IsNullOrEmpty(content))
                    return;

                if (!DumpAPI(fileName, content))
                    EngineLogger.AddLog(ENUM_LogType.Error, "Cannot dump API content to " + fileName);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error saving API file " + fileName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Makes up to three immediate attempts and returns true once one succeeds. Empty content
        /// returns false without touching the file, and only the third failure is logged.
        /// </summary>
        private bool DumpAPI(string fileName, string jsonContent)
        {
            bool hasDump = false;

            int iTry = 0;

            do
            {
                iTry++;

                try
                {
                    if (string.IsNullOrEmpty(jsonContent))
                        break;

                    // This StreamWriter constructor creates the file or truncates an existing one.
                    using (StreamWriter w = new StreamWriter(fileName))
                    {
                        w.Write(jsonContent);
                        w.Flush();
                        w.Close();
                    }

                    hasDump = true;
                    break;
                }
                catch (Exception ex)
                {
                    hasDump = false;

                    if (iTry >= 3)
                    {
                        EngineLogger.AddLog(ENUM_LogType.Error, "Error dumping API file " + fileName + ": " + ex.Message);
                        break;
                    }
                }
            } while (true);

            return hasDump;
        }

        /// <summary>
        /// Null input or a serialization exception yields an empty string, which callers treat as
        /// failure.
        /// </summary>
        private string SerializeObjectAPI(object obj, Formatting formatting)
        {
            string content = string.Empty;

            if (obj == null)
                return content;

            try
            {
                content = JsonConvert.SerializeObject(obj, formatting);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error serializing object API file: " + ex.Message);
                content = string.Empty;
            }

            return content;
        }

        /// <summary>
        /// Load the API content without write it in a file
        /// </summary>
        private string LoadAPI(Formatting formatting)
        {
            string content = string.Empty;

            if (mixer == null)
                return content;

            try
            {
                if (pCommands == null)
                    pCommands = ReflectionHelper.GetPropertyCommands(mixer, SystemHelper.MixerVersion.Product);

                if (pCommands == null)
                    return content;

                pCommands.Refresh();

                content = SerializeObjectAPI(pCommands, formatting);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error getting API file: " + ex.Message);
                content = string.Empty;
            }

            return content;
        }

        /// <summary>
        /// Matches only direct children of channelsNode by exact, case-sensitive Name and returns
        /// the first hit; null for an empty name or no channels node.
        /// </summary>
        private Node GetChannelNodeFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            if (channelsNode == null)
                return null;

            foreach (Node n in channelsNode.Nodes)
            {
                if (string.Compare(n.Name, path) != 0)
                    continue;

                return n;
            }

            return null;
        }

        #endregion
    }
}
