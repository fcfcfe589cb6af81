/*
 * Builds the configuration page for one output on the display: a name wheel, a source wheel, a
 * gain knob and, where the output supports them, stereo-mode and sample-rate wheels. Refresh
 * drives the flow. InitControllers picks which source wheel to build from the output's type and
 * its selected bus, collects the controllers into AllControllers and keeps only the four that fall
 * on this page. UpdateAdvancedPageEnabled then places the advanced page on the first free knob
 * slot. Wheel turns write back to the output model through delegates, and the IOutputConfigSurface
 * methods push model changes back onto the name and gain controllers.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public class OutputConfigPage : AbstractChannelsStatusPage, IOutputConfigSurface
    {
        // Controllers
        WheelWidgetController nameController;
        KnobWidgetController gainController;
        WheelWidgetController sourceController;
        WheelWidgetController freqController;
        /// <summary>
        /// One-based page number. InitControllers takes up to four AllControllers entries starting
        /// at (pageIndex - 1) * 4, so page 1 starts at entry 0 and page 2 at entry 4.
        /// </summary>
        int pageIndex = 0;

        // Available sources
        List<IBusInputEntity> availableOutSources = new List<IBusInputEntity>();
        /// <summary>
        /// Filled by InitControllers' if/else chain from the output type and its selected bus. They
        /// decide which source wheel is built and how SetSource and UpdateSourceWheel read a wheel
        /// index.
        /// </summary>
        BusSingleSelection busMultiSel = null;
        BusRec busRec = null;
        OutputAnalogSimpleBusRec1Monitoring out2o1k = null;
        Output outo3kplus = null;
        BusOverridable busOverridable = null;
        WheelWidgetController stereoModeController = null;

        // Controllers
        List<IWidgetController> AllControllers { get; set; } = new List<IWidgetController>();

        public OutputConfigPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
        }

        public Output Output { get; set; }
        public IDisplayPage AdvancedPage { get; set; }
        /// <summary>
        /// Counts every controller built for the output, across all pages.
        /// </summary>
        public int AllControllersCount
        {
            get { return AllControllers.Count; }
        }
        /// <summary>
        /// Counts only the controllers assigned to this page; UpdateAdvancedPageEnabled uses it to
        /// choose the knob slot for the advanced page.
        /// </summary>
        public int PageControllersCount
        {
            get { return controllers.Count; }
        }

        /// <summary>
        /// The name delegate ignores empty strings, so an empty built string can only reach the
        /// model here, where it clears CustomName before the base page is left.
        /// </summary>
        public override void LeavePage()
        {
            // Check if name has only white spaces and clear them
            if (Output != null && nameController != null && String.IsNullOrEmpty(nameController.BuiltString))
                Output.CustomName = String.Empty;

            base.LeavePage();
        }

        /// <summary>
        /// Order matters: controllers are rebuilt before the advanced-page slot is chosen from
        /// PageControllersCount, and they exist before base.Refresh and Initialize run. The source
        /// wheel index is set last, after Output.Refresh(this).
        /// </summary>
        public override void Refresh()
        {
            if (Output == null)
                return;

            InitControllers();
            UpdateAdvancedPageEnabled();

            // Update display name with control values
            base.Refresh();
            // Request controller updates
            foreach (var ctrl in controllers.Values)
                ctrl.Initialize();

            // Passes this page, which implements IOutputConfigSurface, to the output.
            Output.Refresh(this);

            // Set source wheel value
            UpdateSourceWheel();
        }

        public void InitControllers()
        {
            // Init controllers
            AllControllers.Clear();
            // With no output nothing else is built and AllControllers stays empty.
            if (Output == null)
                return;

            PageName = Output.Name;

            // o3k+
            if ((((int)SystemHelper.MixerVersion.Product) & 0x7C0) > 0)
                outo3kplus = Output;
            // o2k1G monitoring
            else if (Output is OutputAnalogSimpleBusRec1Monitoring)
                out2o1k = Output as OutputAnalogSimpleBusRec1Monitoring;
            // Multi selection buses and dante recorders
            else if (Output.SelectedBus != null)
            {
                // Only these three bus types set a field; any other selected bus leaves them null,
                // and the later checks alone choose the source wheel.
                if (Output.SelectedBus is BusSingleSelection)
                    busMultiSel = Output.SelectedBus as BusSingleSelection;
                else if (Output.SelectedBus is BusRec)
                    busRec = Output.SelectedBus as BusRec;
                else if (Output.SelectedBus is BusOverridable)
                    busOverridable = Output.SelectedBus as BusOverridable;
            }

            // Init name controller
            nameController = new WheelWidgetController(DisplayObserver,
                new Action<string>((value) =>
                {
                    // White spaces crash the app so set to empty
                    if (!String.IsNullOrEmpty(value))
                        Output.CustomName = value;
                }),
                Output.CustomName,
                "wheel1")
            {
                Description = "NAME"
            };

            // Init source controller
            if (out2o1k != null) // output 2o1k from all outputs
            {
                // The monitoring input mode value itself is the wheel index, so no source list is
                // used here.
                availableOutSources.Clear();
                sourceController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        out2o1k.InputMode = (BusRecMonitoringInputMode)v;
                    }),
                    out2o1k.InputMode,
                    "wheel1");
                sourceController.UpdateValueInternally = true;
            }
            else if (Output is OutputDigitalSimpleBusRec2Monitoring outDante1)  // output dante m1 or m2
            {
                // Same scheme as above, with BusRec2MonitoringInputMode values as wheel indexes.
                availableOutSources.Clear();
                sourceController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        outDante1.InputMode = (BusRec2MonitoringInputMode)v;
                    }),
                    outDante1.InputMode,
                    "wheel1");
                sourceController.UpdateValueInternally = true;
            }
            else if (busRec != null) // buses rec from o2k1G from all outputs
            {
                // The wheel index reaches busRec.RecInputMode through SetSource, which casts it to
                // BusRecInputMode.
                sourceController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        SetSource(v);
                    }),
                    busRec.RecInputMode,
                    "wheelSource");
                // Entries 4 and 5 get bus-specific labels only when the wheel has at least six
                // values and the engine is an IOxygenEngine. A BusRec that is neither BusRec1 nor
                // BusRec2 keeps the default labels.
                if (sourceController.WheelValues.Count > 5 && AbstractEngine.Instance is IOxygenEngine)
                {
                    if (busRec == (AbstractEngine.Instance as IOxygenEngine).BusRec1)
                    {
                        sourceController.WheelValues[4] = "N-1 T2/T3";
                        sourceController.WheelValues[5] = "N-1 T2+T3";
                    }
                    else if (busRec == (AbstractEngine.Instance as IOxygenEngine).BusRec2)
                    {
                        sourceController.WheelValues[4] = "N-1 T4/T5";
                        sourceController.WheelValues[5] = "N-1 T4+T5";
                    }
                }
                sourceController.UpdateValueInternally = true;
            }
            else if (!(Output is IOutputFixedBus)) // all outputs with 'free' source selection (not PGM, SUB, AES/EBU, ANALOG 25-26)
            {
                // These cases share one wheel whose index is a position in availableOutSources.
                // The list comes from the bus's SelectableSources or from the engine's
                // AvailableOutputSourceEntities keyed by the output. TryGetValue leaves it null
                // when the output has no entry.
                if (busMultiSel != null || outo3kplus != null)
                {
                    // Get source selectables and display them on the source wheel
                    if (busMultiSel != null)
                        availableOutSources = busMultiSel.SelectableSources.ToList();
                    else if (outo3kplus != null)
                        AbstractEngine.Instance.AvailableOutputSourceEntities.TryGetValue(outo3kplus, out availableOutSources);

                    // No initial value is passed; UpdateSourceWheel sets the position later in
                    // Refresh.
                    sourceController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        "wheelSource")
                    {
                        SetIntValueDelegate = new Action<int>((v) =>
                        {
                            SetSource(v);
                        }),
                        UpdateValueInternally = true
                    };

                    // Check if available sources list was found in static AbstractEngine property
                    if (availableOutSources != null)
                    {
                        // Labels are rebuilt from the source names in list order, so label i
                        // matches availableOutSources[i].
                        sourceController.WheelValues = new List<string>();
                        foreach (var busInput in availableOutSources)
                            sourceController.WheelValues.Add(busInput.Name);
                    }
                }
                else if (busOverridable != null)
                {
                    // For an overridable bus the wheel index is a BusInputMode value. Label 0
                    // shows the bus name, and UpdateSourceWheel shows index 1 when an override
                    // source is set and 0 otherwise.
                    availableOutSources.Clear();
                    sourceController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        busOverridable.InputMode = (BusInputMode)v;
                    }),
                    busOverridable.InputMode,
                    "wheel3");
                    sourceController.UpdateValueInternally = true;
                    // Force source wheel value to custom source name
                    sourceController.WheelValues[0] = busOverridable.Name;
                }
            }
            else
            {
                // Fixed-bus PGM and SUB outputs get a source wheel whose delegate ignores turns;
                // other fixed-bus outputs build no source wheel here.
                OutputAnalogStereoFixedBusPGM pgmOut = Output as OutputAnalogStereoFixedBusPGM;
                if (pgmOut != null)
                {
                    availableOutSources.Clear();
                    sourceController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        // Do nothing, this is locked
                    }),
                    pgmOut.SelectedSource,
                    "wheel3");
                }
                else
                {
                    OutputAnalogStereoFixedBusSUB subOut = Output as OutputAnalogStereoFixedBusSUB;
                    if (subOut != null)
                    {
                        availableOutSources.Clear();
                        sourceController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        new Action<int>((v) =>
                        {
                            // Do nothing, this is locked
                        }),
                        subOut.SelectedSource,
                        "wheel3");
                    }
                }
            }
            if (sourceController != null)
                sourceController.Description = "SOURCE";

            // Output has stereo mode (analog stereo and digitals)
            if (Output is OutputStereoMode)
            {
                // The wheel index reaches the output as an OutStereoModeValue through
                // SetStereoMode.
                stereoModeController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        SetStereoMode(v);
                    }),
                    (Output as OutputStereoMode).Mode,
                    "wheelMode")
                {
                    UpdateValueInternally = true,
                    Description = "MODE"
                };
            }
            else
            {
                // Without stereo mode, the panel named pnlBgSelection3 gets its enabled property
                // set to 0; this happens only while a DisplayObserver is attached.
                if (DisplayObserver != null)
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlBgSelection3", "enabled", 0));
            }

            // Init gain controller
            gainController = new KnobWidgetController(DisplayObserver,
                KnobWidgetMode.instantValue,
                Output.Gain.Clone(),
                v => Output.GainValue = v,
                v => Output.GainInstantValue = v,
                "knobGain")
            {
                Description = "GAIN"
            };

            // Init frequency controller for outputs digital without fixed sample rate
            if (Output.DigitalOutput && DisplayObserver != null)
            {
                // A digital output with a display attached shows a frequency wheel with a single
                // label: 44.1 kHz for USB and 48 kHz otherwise. Its gain knob is relabelled as a
                // reference level in dBFS. Without a DisplayObserver, a sample-rate output falls
                // through to the next branch.
                gainController.Description = "REF.DIG.OUT";
                gainController.Units = "dBFS";
                freqController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "");
                string rate = "48 kHz";
                if (Output.UsbOutput)
                    rate = "44.1 kHz";
                freqController.WheelValues = new List<string>() { rate };
                freqController.Description = "FREQUENCY";
            }
            // Or output with choosable sample rate
            else if (Output is OutputDigitalStereoSampleRate outDig)
            {
                // For a selectable rate the wheel index is cast to
                // OxygenProtocolHardwareDigitalOutRate.
                freqController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    new Action<int>((v) =>
                    {
                        outDig.SampleRate = (OxygenProtocolHardwareDigitalOutRate)v;
                    }),
                    outDig.SampleRate,
                    "")
                {
                    UpdateValueInternally = true
                };
                freqController.Description = "FREQUENCY";
            }

            // Init page controllers
            if (nameController != null)
                AllControllers.Add(nameController);
            // Add order fixes slot order: name, source, gain, stereo mode, frequency. With all
            // five present, page 1 holds the first four and page 2 holds only frequency.
            if (sourceController != null)
                AllControllers.Add(sourceController);
            if (gainController != null)
                AllControllers.Add(gainController);
            if (stereoModeController != null)
                AllControllers.Add(stereoModeController);
            if (freqController != null)
                AllControllers.Add(freqController);

            // Cleared before refilling, so entries from the previous build do not remain.
            controllers.Clear();

            // Add only page controllers
            int pageIndexOffset = (pageIndex - 1) * 4;
            // Example: pageIndex 2 gives offset 4. With five controllers only i = 4 is taken; it
            // is stored under key 5 and, since 4 % 4 is 0, in ctrlSlot1. Dictionary keys are
            // global one-based positions, not 1 to 4.
            for (int i = pageIndexOffset; i < AllControllers.Count && i < pageIndexOffset + 4; i++)
            {
                int pageSlot = i % 4;
                controllers.Add(i + 1, AllControllers[i]);

                if (pageSlot == 0)
                    ctrlSlot1 = AllControllers[i];
                else if (pageSlot == 1)
                    ctrlSlot2 = AllControllers[i];
                else if (pageSlot == 2)
                    ctrlSlot3 = AllControllers[i];
                else if (pageSlot == 3)
                    ctrlSlot4 = AllControllers[i];
            }
        }
        /// <summary>
        /// The only caller is the stereo-mode wheel, which is built only for OutputStereoMode
        /// outputs.
        /// </summary>
        void SetStereoMode(int v)
        {
            if (Output == null)
                return;

            (Output as OutputStereoMode).Mode = (OutStereoModeValue)v;
        }
        /// <summary>
        /// Moves the source wheel to the current selection. For o3k+ this is the selected bus's
        /// position in availableOutSources, and for single-selection buses the selected source's
        /// position. An index of -1 leaves the wheel unchanged. Rec buses return early because
        /// their wheel is built at RecInputMode.
        /// </summary>
        void UpdateSourceWheel()
        {
            if (Output == null)
                return;

            if (Output.SelectedBus == null)
                return;

            if (outo3kplus != null)
            {
                if (availableOutSources == null)
                    return;

                int index = availableOutSources.IndexOf(Output.SelectedBus);

                if (index >= 0)
                    sourceController.UpdateValue(false, index);
            }
            else
            {
                if (Output.SelectedBus is BusRec)
                    return;
                else if (Output.SelectedBus is BusSingleSelection)
                {
                    if (availableOutSources == null)
                        return;

                    int index = availableOutSources.IndexOf((Output.SelectedBus as BusSingleSelection).SelectedSource);

                    if (index >= 0)
                        sourceController.UpdateValue(false, index);
                }
                else if (Output.SelectedBus is BusOverridable)
                {
                    // The wheel shows 1 when an override source exists and 0 otherwise.
                    if ((Output.SelectedBus as BusOverridable).OverrideSource != null)
                        sourceController.UpdateValue(false, 1);
                    else
                        sourceController.UpdateValue(false, 0);
                }
            }
        }

        /// <summary>
        /// Puts the advanced page on the knob slot just after the last page controller; for
        /// example, three page controllers put it on PageKnob4, and four assign no slot here. Only
        /// o3k+ outputs set an enabled state: disabled for monitoring buses and fixed-bus outputs,
        /// enabled otherwise.
        /// </summary>
        void UpdateAdvancedPageEnabled()
        {
            if (AdvancedPage == null)
                return;

            bool? enable = null;
            if (outo3kplus != null)
            {
                if (Output.SelectedBus is IBusMonitoring || Output is IOutputFixedBus)
                    enable = false;
                else
                    enable = true;
            }

            if (PageControllersCount == 0)
                PageKnob1 = AdvancedPage;
            else if (PageControllersCount == 1)
                PageKnob2 = AdvancedPage;
            else if (PageControllersCount == 2)
                PageKnob3 = AdvancedPage;
            else if (PageControllersCount == 3)
                PageKnob4 = AdvancedPage;

            if (enable != null)
            {
                // Slots are checked in order 1 to 4, and the state goes to the first one holding
                // AdvancedPage.
                if (PageKnob1 == AdvancedPage)
                    Slot1Enabled = enable.Value;
                else if (PageKnob2 == AdvancedPage)
                    Slot2Enabled = enable.Value;
                else if (PageKnob3 == AdvancedPage)
                    Slot3Enabled = enable.Value;
                else if (PageKnob4 == AdvancedPage)
                    Slot4Enabled = enable.Value;
            }
        }

        /// <summary>
        /// A wheel index means a list position for o3k+ and single-selection buses, where
        /// out-of-range indexes are ignored, and a BusRecInputMode value for rec buses. The null
        /// guards on SelectedBus and availableOutSources apply to every case, including rec buses.
        /// </summary>
        void SetSource(int sourceIndex)
        {
            if (Output == null)
                return;

            if (Output.SelectedBus == null)
                return;

            if (availableOutSources == null)
                return;

            if (outo3kplus != null)
            {
                if (sourceIndex < 0 || sourceIndex >= availableOutSources.Count)
                    return;

                // Refresh rebuilds the controllers and re-evaluates the advanced-page state for
                // the newly selected bus.
                Output.SelectedBus = availableOutSources[sourceIndex];
                // Update controllers with new source selection
                Refresh();
            }
            else if (busRec != null)
                busRec.RecInputMode = (BusRecInputMode)sourceIndex;
            else if (Output.SelectedBus is BusSingleSelection)
            {
                if (sourceIndex < 0 || sourceIndex >= availableOutSources.Count)
                    return;

                (Output.SelectedBus as BusSingleSelection).SelectedSource = availableOutSources[sourceIndex];
            }
        }

        #region IOutputConfigSurface

        // Display output name
        public void SetCustomName(ICustomNameEntity entity)
        {
            if (nameController == null)
                return;

            // Check if name change is for this output
            if (Output != entity)
                return;

            // update displayed name only if page is displayed
            if (DisplayObserver == null)
                return;

            // Keep old output name if new one is of length 0
            if (String.IsNullOrEmpty(entity.CustomName))
                return;

            nameController.BuiltString = entity.CustomName;
        }


        // Display output gain
        public void SetOutputConfigGainConfirmed(Output output, double gainValue)
        {
            // Ignored unless the notification is for the output this page shows.
            if (Output != output)
                return;

            if (gainController == null)
                return;

            gainController.UpdateValue(false, gainValue);
        }

        public void SetOutputConfigGainInstant(Output output, double gainValue)
        {
            if (Output != output)
                return;

            // Force update controller display even if no new gain value
            gainController.UpdateValue(true, gainValue);
        }

        #endregion
    }
}
