/*
 * Callbacks that an engine reports through. They carry VU levels as left/right pairs at pre-gain,
 * post-gain and plain points, and streaming status for web and in/out entities. They also carry
 * refreshed source and output lists, GPI states and voltage status.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Status;
using OxygenEngine.Model.Streaming;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IEngineObserver
    {
        void VUmeterLevelChangePostGain(IVuMeteredMixerEntity entity, double valueL, double valueR);

        /// <summary>
        /// Only this plain level callback carries forceRefresh; the pre-gain and post-gain versions
        /// do not.
        /// </summary>
        void VUmeterLevelChange(IVuMeteredMixerEntity entity, double valueL, double valueR, bool forceRefresh);

        void VUmeterLevelChangePreGain(IVuMeteredMixerEntity entity, double valueL, double valueR);

        void StreamingWebStatusUpdate(IWebStreamableMixerEntity entity, StreamingStatus status);

        void StreamingInOutStatusUpdate(IInOutStreamableMixerEntity entity, StreamingStatus status);

        void SourcesListUpdate(List<Source> sources);

        void OutputsListUpdate(List<Output> outputs);

        /// <summary>
        /// GPI states arrive as one whole list of booleans rather than through calls for each
        /// index.
        /// </summary>
        void GPIStatusUpdate(List<bool> statusList);

        void VoltageStatusUpdate(VoltageStatus voltageStatus);
    }
}
