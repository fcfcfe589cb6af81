/*
 * Base page for one source: a row of status indicators plus a shared graph (qGraph) that draws EQ,
 * compressor or noise gate depending on Mode. Assigning Source or calling Refresh runs
 * RefreshSourceData, which calls source.Refresh(this) and sends all indicator states in one batch.
 * Surface callbacks such as graph redraws, custom name, compressor enable and ducking arrive with
 * a settings object, and each one is dropped unless that object belongs to the current source.
 * Graph redraws are also dropped unless Mode matches. The EQ band setters are empty virtual hooks
 * for subclasses.
 */
using GalvoRo;
using OxygenProxy.Models.Interfaces;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public abstract class AbstractGraphSourcePage : AbstractDynamicFourSlottedMenuPage, IEqEditSurface, IInputSurface, IGainChangerSurface, IGraphDisplaySurface, IDisplayNameSurface, ISourcePage, ICompressorEnableStateSurface, IDuckingStatusSurface
    {
        private Source source;
        /// <summary>
        /// Only the graph matching this mode is drawn; the other two redraw methods return at once.
        /// </summary>
        public GraphPageMode Mode { get; set; } = GraphPageMode.eq;

        public AbstractGraphSourcePage() : base()
        {
            this.TemplateName = "menu-inputs-main";
        }

        public Source Source
        {
            get
            {
                return source;
            }
            // Assigning a source pushes its data to the display immediately; assigning null only
            // clears the field.
            set
            {
                this.source = value;
                this.RefreshSourceData();
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            RefreshSourceData();
        }

        public virtual void RefreshSourceData()
        {
            if (this.source == null) return;

            source.Refresh(this);

            JArray array = new JArray();
            
            // Phase inversion on a mono mic lights Fi; for stereo sources the block below sends Fi
            // again.
            if(source is SourceMicMono) array.Add(DisplayHelper.GetPropertyUpdate("lblUpperFi", "status", (source as SourceMicMono).Phase == PhaseValue.deg180 ? 1 : 0));
            // The else belongs to this if only, so every non-microphone source gets 48 switched
            // off.
            if(source is SourceMicrophone) array.Add(DisplayHelper.GetPropertyUpdate("lblUpper48", "status", (source as SourceMicrophone).Plus48Enable ? 1 : 0));
            else array.Add(DisplayHelper.GetPropertyUpdate("lblUpper48", "status", 0));
            // The Dyn indicator is cleared here only when there is no compressor; otherwise
            // SetCompressorEnable sets it.
            if (source.Compressor == null) array.Add(DisplayHelper.GetPropertyUpdate("lblUpperDyn", "status", 0));

            if(source is ISourceStereo)
            {
                SourceStereoModeValue stereoMode = (source as ISourceStereo).StereoMode;
                
                // Mode to indicator mapping, for example inv_l gives Stereo, L and Fi; only_r
                // gives Mono and R; inv_lr lights both L and R with Fi; default_mode lights only
                // Stereo.
                var stereo = (stereoMode == SourceStereoModeValue.default_mode || 
                    stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_r || 
                    stereoMode == SourceStereoModeValue.inv_lr);
                var mono = (stereoMode == SourceStereoModeValue.mono || stereoMode == SourceStereoModeValue.only_l || stereoMode == SourceStereoModeValue.only_r);
                var left = (stereoMode == SourceStereoModeValue.only_l || stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_lr);
                var right = (stereoMode == SourceStereoModeValue.only_r || stereoMode == SourceStereoModeValue.inv_r || stereoMode == SourceStereoModeValue.inv_lr);
                var inverted = (stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_r || stereoMode == SourceStereoModeValue.inv_lr);

                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperStereo", "status", stereo ? 1 : 0));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperMono", "status", mono ? 1 : 0));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperL", "status", left ? 1 : 0));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperR", "status", right ? 1 : 0));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperFi", "status", inverted ? 1 : 0));
            }
            else
            {
                // Sources that are not ISourceStereo use IsMono and get no L, R or Fi update here.
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperStereo", "status", source.IsMono ? 0 : 1));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperMono", "status", source.IsMono ? 1 : 0));
            }

            // Both meters show one bar for a mono source and two otherwise.
            array.Add(DisplayHelper.GetPropertyUpdate("vuMeter_1", "numVuMeters", source.IsMono ? 1 : 2));
            array.Add(DisplayHelper.GetPropertyUpdate("vuMeter_2", "numVuMeters", source.IsMono ? 1 : 2));

            if (this.DisplayObserver != null) this.DisplayObserver.PageUpdateRequest(array);
        }

        public void ResetLeds()
        {
        }

        /// <summary>
        /// The interface callbacks call the overloads with force false, so they draw only for the
        /// current source's settings; the parent argument is unused.
        /// </summary>
        public void RefreshEqGraph(EqSettings eq, IEqualizableMixerEntity parent)
        {
            RefreshEqGraph(eq, false);
        }

        public void RefreshCompressorGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
            RefreshCompressorGraph(comp, false);
        }

        public void RefreshNoiseGateGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
            RefreshNoiseGateGraph(comp, false);
        }

        /// <summary>
        /// The label shows DisplayName, and only for the current source.
        /// </summary>
        public virtual void SetCustomName(ICustomNameEntity entity)
        {
            if(this.Source != entity) return;

            if (this.DisplayObserver == null) return;

            string custom = entity.DisplayName;

            this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("labelSrc", "textPrimary", custom));
        }




        public virtual void SetEqEnableLed(EqSettings eq, bool enable)
        {
            if (this.Source.Eq != eq)
            {
            }
        }

        public virtual void SetEqBandGainConfirmed(EqPeakSettings settings)
        {
        }

        public virtual void SetEqBandGainInstant(EqPeakSettings settings)
        {
        }

        public virtual void SetEqBandQ(EqPeakSettings settings)
        {
        }

        public virtual void SetEqBandFreq(EqPeakSettings settings)
        {
        }

        public virtual void SetEqBandMode(EqPeakSettings settings)
        {
        }

        public virtual void SetEqCutEnable(EqCutSettings settings)
        {
        }

        public virtual void SetEqCutFreq(EqCutSettings settings)
        {
        }

        public virtual void Initialize(ISurfaceObserver observer)
        {
        }

        /// <summary>
        /// force skips the ownership check and also allows drawing with no Source set; the Mode
        /// check still applies.
        /// </summary>
        protected virtual void RefreshEqGraph(EqSettings eq, bool force)
        {
            if(Mode != GraphPageMode.eq) return;

            if (!force && (this.Source == null || this.Source.Eq != eq)) return;

            if (this.DisplayObserver != null)
            {
                JArray array = new JArray();

                array.Add(DisplayHelper.GetPropertyUpdate("qGraph", "graphMode", 0));
                array.Add(DisplayHelper.GetEqGraphUpdate("qGraph", eq));
                array.Add(DisplayHelper.GetPropertyUpdate("lblGraphTitle", "textPrimary", "EQ"));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperEq", "status", eq.Enable ? 1 : 0));
                // A missing low-cut or high-cut filter shows as off.
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperHp", "status", eq.LowCutFilter != null && eq.LowCutFilter.Enabled ? 1 : 0));
                array.Add(DisplayHelper.GetPropertyUpdate("lblUpperLp", "status", eq.HighCutFilter != null && eq.HighCutFilter.Enabled ? 1 : 0));
                this.DisplayObserver.PageUpdateRequest(array);
            }
        }

        /// <summary>
        /// Only CompressorSettings3kPlus can be drawn; other settings types are ignored. The
        /// compressor graph uses graph mode 1 with its Compressor part.
        /// </summary>
        protected virtual void RefreshCompressorGraph(ICompressorSettings comp, bool force)
        {
            if (this.Mode != GraphPageMode.compressor) return;
            CompressorSettings3kPlus csettings3k = comp as CompressorSettings3kPlus;
            if (csettings3k == null) return;
            if (!force && this.Source.Compressor != comp) return;

            if (this.DisplayObserver != null)
            {
                JArray array = new JArray();

                array.Add(DisplayHelper.GetPropertyUpdate("qGraph", "graphMode", 1));
                array.Add(DisplayHelper.GetComp3kPlusGraphUpdate("qGraph", csettings3k.Compressor));
                array.Add(DisplayHelper.GetPropertyUpdate("lblGraphTitle", "textPrimary", "COMPRESSOR"));

                this.DisplayObserver.PageUpdateRequest(array);
            }
        }

        /// <summary>
        /// Graph mode 2 draws the Expander part of the same CompressorSettings3kPlus object that
        /// the compressor graph uses.
        /// </summary>
        protected virtual void RefreshNoiseGateGraph(ICompressorSettings comp, bool force)
        {
            if (this.Mode != GraphPageMode.noise_gate) return;
            CompressorSettings3kPlus csettings3k = comp as CompressorSettings3kPlus;
            if (csettings3k == null) return;
            if (!force && this.Source.Compressor != comp) return;

            if (this.DisplayObserver != null)
            {
                JArray array = new JArray();

                array.Add(DisplayHelper.GetPropertyUpdate("qGraph", "graphMode", 2));
                array.Add(DisplayHelper.GetNoiseGate3kPlusGraphUpdate("qGraph", csettings3k.Expander));
                array.Add(DisplayHelper.GetPropertyUpdate("lblGraphTitle", "textPrimary", "NOISE GATE"));

                this.DisplayObserver.PageUpdateRequest(array);
            }
        }


        /// <summary>
        /// Null settings show Dyn off, but only when the source's own compressor is also null.
        /// </summary>
        public virtual void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            if (source == null) return;
            if (source.Compressor != settings) return;
            bool enable = false;
            if (settings != null) enable = settings.Enable;

            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblUpperDyn", "status", enable ? 1 : 0));
        }

        /// <summary>
        /// The Duck indicator is lit only while the status is ducking_slave_active.
        /// </summary>
        public void SetDuckingStatus(DuckingSourceSettings settings, Source parent)
        {
            if (source == null) return;
            if (source.DuckingSettings != settings) return;

            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblUpperDuck", "status", source.DuckingSettings.Status == DuckingStatus.ducking_slave_active ? 1 : 0));
        }
    }
}
