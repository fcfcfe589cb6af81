/*
 * Stores one numbered mixer snapshot: per-channel fader settings keyed by channel number, the
 * chosen sources and outputs, the two monitoring controllers, a button colour and a saved flag.
 * Channels are added or removed by key, Clear resets the contents while keeping the channel keys,
 * CopyFrom takes over another container's collections, and CompareTo checks every part for
 * equality. The id given at construction is kept so that Clear can restore the default name and
 * button.
 */
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using System.Collections.Generic;

namespace OxygenEngine.Model
{
    public class FaderChannelSnapShotContainer : ISnapShotContainer
    {
        /// <summary>
        /// Kept only to rebuild the default Name and button colour in Clear.
        /// </summary>
        int id;


        public Dictionary<int, FaderChannelSnapshot> FaderChannels;

        // mette un colore sul pulsante dello snapshot
        public SnapShotButton SnapShotButton { get; set; } = SnapShotButton.none;
        // Sorgenti
        public List<Source> Sources;
        // Uscite
        public List<Output> Outputs;

        public FaderChannelSnapShotContainer(int id)
        {
            this.id = id;
            this.Name = id.ToString();
            this.FaderChannels = new Dictionary<int, FaderChannelSnapshot>();
            Sources = new List<Source>();
            Outputs = new List<Output>();
            // Ids 1 to 4 map directly onto SnapShotButton values by cast, so snapshot 2 gets
            // button value 2; any other id keeps none.
            if (id >= 1 && id <= 4)
                SnapShotButton = (SnapShotButton)id;
        }

        public void Clear()
        {
            Name = id.ToString();
            // Entries are reset in place rather than removed, so the set of channel keys survives
            // a Clear; the monitoring controllers are left untouched.
            foreach (FaderChannelSnapshot cfg in FaderChannels.Values)
                cfg.Clear();
            Sources = new List<Source>();
            Outputs = new List<Output>();
            if (id >= 1 && id <= 4)
                SnapShotButton = (SnapShotButton)id;
            Saved = false;
        }


        public void AddFaderChannel(int i)
        {
            // Adding a key that already exists is ignored, so the existing channel snapshot is
            // kept.
            if (FaderChannels.ContainsKey(i))
                return;
            FaderChannelSnapshot fCfg = new FaderChannelSnapshot();

            FaderChannels.Add(i, fCfg);
        }

        public void RemoveFaderChannel(int i)
        {
            if (FaderChannels.ContainsKey(i))
                FaderChannels.Remove(i);
        }

        public void CopyFrom(FaderChannelSnapShotContainer container)
        {
            if (container == null)
                return;

            Name = container.Name;
            Saved = container.Saved;
            // These assignments share the source's dictionary and lists instead of copying them,
            // so later edits made through either container are seen by both.
            FaderChannels = container.FaderChannels;
            Sources = container.Sources;
            Outputs = container.Outputs;
            SnapShotButton = container.SnapShotButton;
            MonitoringStudio = container.MonitoringStudio;
            MonitoringControlRoom = container.MonitoringControlRoom;
        }

        public virtual bool CompareTo(ISnapShotContainer obj)
        {
            if (obj == null)
                return false;
            if (!(obj is FaderChannelSnapShotContainer))
                return false;

            FaderChannelSnapShotContainer tobj = obj as FaderChannelSnapShotContainer;

            if (tobj.Name != Name)
                return false;

            if (tobj.Saved != Saved)
                return false;

            // Equal counts, plus every key of this container being present in the other, mean both
            // hold the same set of channel keys.
            if (tobj.FaderChannels.Count != FaderChannels.Count)
                return false;

            foreach (int key in FaderChannels.Keys)
            {
                if (!tobj.FaderChannels.ContainsKey(key))
                    return false;

                if (!FaderChannels[key].CompareTo(tobj.FaderChannels[key]))
                    return false;
            }

            if (tobj.Sources.Count != Sources.Count)
                return false;

            // Sources and outputs are matched with Contains after a count check, so their order
            // does not matter.
            foreach (Source source in Sources)
            {
                if (!tobj.Sources.Contains(source))
                    return false;
            }

            if (tobj.Outputs.Count != Outputs.Count)
                return false;

            foreach (Output output in Outputs)
            {
                if (!tobj.Outputs.Contains(output))
                    return false;
            }

            if (tobj.MonitoringStudio != MonitoringStudio)
                return false;

            if (tobj.MonitoringControlRoom != MonitoringControlRoom)
                return false;

            return true;
        }

        /// <summary>
        /// Nome
        /// </summary>
        public string Name { get; set; }

        public bool Saved { get; set; }

        public OxygenEngine.Model.Monitoring.ControlRoomMonitoringController MonitoringControlRoom { get; set; }
        public OxygenEngine.Model.Monitoring.StudioMonitoringController MonitoringStudio { get; set; }
}

}
