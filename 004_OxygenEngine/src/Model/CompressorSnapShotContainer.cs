/*
 * Holds one numbered compressor snapshot: a name, a saved flag and compressor settings, which can
 * be copied from another container or compared with one. JSON reads the current settings from the
 * "Compressor2" key and older saved data from the "Compressor" key into CompressorLegacy, and
 * CopyFrom prefers that legacy data when it is present.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Model
{
    public class CompressorSnapShotContainer : ISnapShotContainer
    {
        public CompressorSnapShotContainer(int id)
        {
            this.Name = id.ToString();
            // A container built with id 3 gets Name "3"; its settings are created with no owning
            // mixer entity.
            this.Compressor = CompressorFactory.CreateCompressorSettings(null as ICompressibleMixerEntity);
        }

        public void CopyFrom(CompressorSnapShotContainer container)
        {
            if (container == null)
                return;

            Name = container.Name;
            Saved = container.Saved;

            // Legacy data loaded under the old JSON key wins over the new one, but only when this
            // container's own settings are of type CompressorSettings.
            if (Compressor is CompressorSettings && container.CompressorLegacy != null)
                Compressor.CopyFrom(container.CompressorLegacy);
            else
                Compressor.CopyFrom(container.Compressor);
        }

        public virtual bool CompareTo(ISnapShotContainer obj, bool compareName)
        {
            if (obj == null)
                return false;
            if (!(obj is CompressorSnapShotContainer))
                return false;

            CompressorSnapShotContainer tobj = obj as CompressorSnapShotContainer;

            if (compareName && tobj.Name != Name)
                return false;

            if (tobj.Saved != Saved)
                return false;

            // CompressorLegacy is not compared, so two containers that differ only there count as
            // equal.
            if (!Compressor.CompareTo(tobj.Compressor))
                return false;

            return true;
        }

        public bool Saved { get; set; }
        public string Name { get; set; }

        [JsonProperty("Compressor2")]
        public ICompressorSettings Compressor { get; set; }

        [JsonProperty("Compressor")]
        public CompressorSettings CompressorLegacy { get; set; }
    }
}
