/*
 * Dynamics of a source on the 3000plus: a compressor and, unless left out, an expander (noise
 * gate), each with its own enable and settings. The dynamics count as enabled when the compressor
 * is.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using System.ComponentModel;

namespace OxygenEngine.Model.Compressor
{
    /// <summary>
    /// Groups the compressor and expander parts; CopyFrom, CompareTo and Refresh each pass through
    /// to whichever parts are present.
    /// </summary>
    public class CompressorSettings3kPlus : AbstractMixerEntity, ICompressorSettings
    {
        /// <summary>
        /// Kept so ReinitComp can build new parts for the same source.
        /// </summary>
        private ICompressibleMixerEntity parent;

        public CompressorSettings3kPlus(ICompressibleMixerEntity parent)
        {
            this.parent = parent;
            this.Compressor = new CompressorSettings3kPlusCompressor(parent, this);
            this.Expander = new CompressorSettings3kPlusExpander(parent, this);
        }

        [Path("COMPRESSOR")]
        public CompressorSettings3kPlusCompressor Compressor { get; set; }

        [Path("NOISE GATE")]
        public CompressorSettings3kPlusExpander Expander { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public bool Enable
        {
            // Reflects only the compressor; an enabled expander with a disabled compressor still
            // reads as false.
            get { return this.Compressor != null && this.Compressor.Enable; }
            set
            {
                if (this.Compressor != null)
                    this.Compressor.Enable = value;
            }
        }

        /// <summary>
        /// Rebuilds both parts with fresh settings and keeps only their enable states, which are
        /// read before the old parts are replaced. A null Expander stays null, while the compressor
        /// is always rebuilt.
        /// </summary>
        public void ReinitComp()
        {
            bool compressorEnabled = this.Compressor != null && this.Compressor.Enable;
            bool expanderEnabled = this.Expander != null && this.Expander.Enable;

            this.Compressor = new CompressorSettings3kPlusCompressor(this.parent, this);
            this.Compressor.SetCompEnabled(compressorEnabled);
            if (this.Expander != null)
            {
                this.Expander = new CompressorSettings3kPlusExpander(this.parent, this);
                this.Expander.SetExpEnabled(expanderEnabled);
            }
        }

        public void CopyFrom(ICompressorSettings compressor)
        {
            CompressorSettings3kPlus other = compressor as CompressorSettings3kPlus;
            if (other == null)
                return;

            // A part missing on this side is not copied; other types are ignored altogether.
            if (this.Compressor != null)
                this.Compressor.CopyFrom(other.Compressor);
            if (this.Expander != null)
                this.Expander.CopyFrom(other.Expander);
        }

        public bool CompareTo(ICompressorSettings compressor)
        {
            // Comparison including the enable states.
            return this.CompareTo(compressor, true);
        }

        public bool CompareTo(ICompressorSettings compressor, bool checkEnable)
        {
            CompressorSettings3kPlus other = compressor as CompressorSettings3kPlus;
            if (other == null)
                return false;

            // checkEnable is passed unchanged to each part; a part missing on this side is not
            // compared.
            if (this.Compressor != null && !this.Compressor.CompareTo(other.Compressor, checkEnable))
                return false;
            if (this.Expander != null && !this.Expander.CompareTo(other.Expander, checkEnable))
                return false;
            return true;
        }

        public void Refresh(ISurface surface)
        {
            // Refreshes each present part on the same surface.
            if (this.Compressor != null)
                this.Compressor.Refresh(surface);
            if (this.Expander != null)
                this.Expander.Refresh(surface);
        }
    }
}
