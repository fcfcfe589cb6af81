/*
 * A jingle-machine source that keeps a map from slot index to audio track and forwards play, stop
 * and set requests to the running engine when it supports jingles. Play-mode and track-state
 * changes are pushed to the surface manager. Jingles and the play mode are the shared state:
 * CopyFrom rebuilds them from another instance by replaying SetJingle for each slot and then
 * forcing a play-mode push, and CompareTo checks the same fields after the base ones.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace OxygenEngine.Model.Sources
{
    public class SourceJingleMachine : Source, IPlayerMixerEntity
    {
        [TypeConverter(typeof(EnumDescConverter))]
        public JingleMachinePlayMode PlayMode 
        {
            get
            {
                return playMode;
            }
            set
            {
                // An unchanged value is skipped only when no copy is in progress and the engine
                // state is loaded; otherwise the surface is notified even when the mode is equal.
                if (playMode == value && !initializing && AbstractEngine.InstanceStateLoaded)
                    return;
                // One-shot flag: CopyFrom sets it just before assigning PlayMode, and it is
                // cleared on that assignment.
                initializing = false;

                playMode = value;
                SurfaceManager.Instance.InvokeMethod("SetJinglePlayMode", playMode);
            }
        }

        private JingleMachinePlayMode playMode;

        [Browsable(false)]
        public Dictionary<int,AudioTrack> Jingles { get; private set; }

        [JsonIgnore]
        public int PlayingIndex { get; set; }

        bool initializing;

        public SourceJingleMachine(string name) : base(name)
        {
            SubCategory = "JINGLE MACHINE";
            Jingles = new Dictionary<int, AudioTrack>();
            // Goes through the property rather than the field, so the surface is notified unless
            // parallel already equals the field's default and the engine state is loaded.
            PlayMode = JingleMachinePlayMode.parallel;
            ConnectionState = SourceConnectionState.online;
        }

        [JsonIgnore()]
        [Browsable(false)]
        public override PhaseValue Phase { get => base.Phase; set => base.Phase = value; }

        public void Play(int index)
        {
            // Unknown indexes are ignored with nothing logged or forwarded.
            if (!Jingles.ContainsKey(index))
                return;
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.INFO, "Jingle play request: " + Jingles[index].Path);

            // If the engine does not implement IJingleMachineEngine, the request is only logged.
            if (AbstractEngine.Instance is IJingleMachineEngine)
                (AbstractEngine.Instance as IJingleMachineEngine).JinglePlay(index);
        }

        public void Stop(int index)
        {
            if (!Jingles.ContainsKey(index))
                return;
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.INFO, "Jingle stop request: " + Jingles[index]);

            if (AbstractEngine.Instance is IJingleMachineEngine)
                (AbstractEngine.Instance as IJingleMachineEngine).JingleStop(index);
        }

        public void SetJingle(int index, string path)
        {
            // Replacing a slot creates a fresh AudioTrack, so any State held by the previous track
            // for that index is lost.
            if (Jingles.ContainsKey(index))
                Jingles.Remove(index);
            AudioTrack audioTrack = new AudioTrack(index, path);
            Jingles.Add(index, audioTrack);

            if (AbstractEngine.Instance is IJingleMachineEngine)
                (AbstractEngine.Instance as IJingleMachineEngine).JingleSet(index, path);
        }

        public void SetTrackState(int index, TrackState state)
        {
            if(Jingles.ContainsKey(index))
            {
                // Only known slots are updated, and the whole track object is sent to the surface.
                Jingles[index].State = state;
                SurfaceManager.Instance.InvokeMethod("SetJingleState", Jingles[index]);
            }
        }

        #region Interfacce

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            // Cleared even when the source is another kind of source, which then leaves no
            // jingles; each replayed SetJingle also forwards the slot to the engine.
            Jingles.Clear();
            if (source is SourceJingleMachine)
            {
                if ((source as SourceJingleMachine).Jingles != null)
                {
                    foreach (var tmp in (source as SourceJingleMachine).Jingles)
                        SetJingle(tmp.Key, tmp.Value.Path);
                }
                
                // Makes the PlayMode setter notify the surface even when the copied mode equals
                // the current one.
                initializing = true;
                PlayMode = (source as SourceJingleMachine).PlayMode;
            }
        }

        public override bool CompareTo(Source source)
        {
            if(!base.CompareTo(source))
                return false;
            else
            {
                if (!(source is SourceJingleMachine))
                    return false;
                else
                {
                    // Equal counts plus every source key being present here with the same Path
                    // means the key sets match; track State is not compared.
                    if (!((source as SourceJingleMachine).Jingles.Count == Jingles.Count) || (source as SourceJingleMachine).PlayMode != PlayMode)
                        return false;
                    else
                    {
                        foreach(var tmp in (source as SourceJingleMachine).Jingles)
                        {
                            if (!Jingles.ContainsKey(tmp.Key) || Jingles[tmp.Key].Path != tmp.Value.Path)
                                return false;
                        }
                        return true;
                    }
                 }
            }
        }
        #endregion
    }
}
