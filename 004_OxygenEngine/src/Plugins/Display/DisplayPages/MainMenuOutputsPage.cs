/*
 * Spreads the mixer's outputs of selected types over four slots per page and links extra pages to
 * the right when more outputs remain. CreateNextPage picks enabled outputs that come after
 * LastShownOutput. It binds each slot to the page that pageManager returns for that output and
 * builds the next page when a fifth eligible output exists. Refresh refills the slots when
 * autoFill is set, calls the base refresh, writes the custom names and disables the background
 * panels of inactive outputs. Chained pages share the filter, mixer, observer and stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
	public class MainMenuOutputsPage : MainMenuPage, IGainChangerSurface
	{
		/// <summary>
		/// An output is eligible when its runtime type is, or derives from, any listed type. An
		/// empty list selects no outputs.
		/// </summary>
		public List<Type> OutputTypes { get; set; } = new List<Type>();

		/// <summary>
		/// The fourth output of the previous page in the chain. Null means filling starts from the
		/// first eligible output.
		/// </summary>
		private Output LastShownOutput { get; set; } = null;

		private DisplayPageManager pageManager;

		/// <summary>
		/// Chained pages are built with false, so their Refresh keeps the outputs assigned when
		/// they were created.
		/// </summary>
		bool autoFill;

		public MainMenuOutputsPage(
			DisplayPageManager pageManager, 
			bool autoFill = true
		): base()
		{
			this.pageManager = pageManager;
			this.autoFill = autoFill;
		}

		public Output OutputKnob1 { get; set; }
		public Output OutputKnob2 { get; set; }
		public Output OutputKnob3 { get; set; }
		public Output OutputKnob4 { get; set; }

		public override void KnobPress(int index)
		{
			// A press on a slot whose output has EnabledByEngine false is ignored entirely. Empty
			// slots and all other cases go to the base page.
			if(index == 1 && OutputKnob1 != null && !OutputKnob1.EnabledByEngine) {
				return;
			}

			if(index == 2 && OutputKnob2 != null && !OutputKnob2.EnabledByEngine) {
				return;
			}

			if(index == 3 && OutputKnob3 != null && !OutputKnob3.EnabledByEngine) {
				return;
			}

			if(index == 4 && OutputKnob4 != null && !OutputKnob4.EnabledByEngine) {
				return;
			}

			base.KnobPress(index);
		}

		public override void Refresh()
		{
			// Refilling reassigns the slots and replaces PageRight with a newly built chain on
			// each refresh.
			if(autoFill) {
				CreateNextPage();
			}

			base.Refresh();

			// base.Refresh has just cleared the custom-name labels. Only outputs that sit in a
			// slot write them again.
			foreach (var dn in Mixer.Outputs) {
				this.SetCustomName(dn);
			}
			
			JArray jarrUpdate = new JArray();

			// Prevent users from selecting deactivated outputs
			if (OutputKnob1 != null && !OutputKnob1.Enabled) {
				// This overrides only the background panel's enabled value sent by the base
				// refresh; pnlSelection keeps the slot flag. The check uses Enabled, not
				// EnabledByEngine.
				jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection1", "enabled", 0));
			}

			if (OutputKnob2 != null && !OutputKnob2.Enabled) {
				jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection2", "enabled", 0));
			}

			if (OutputKnob3 != null && !OutputKnob3.Enabled) {
				jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection3", "enabled", 0));
			}

			if (OutputKnob4 != null && !OutputKnob4.Enabled) {
				jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection4", "enabled", 0));
			}

			// Send response

			if (jarrUpdate.Count > 0)
				DisplayObserver.PageUpdateRequest(jarrUpdate);
		}

		public void CreateNextPage()
		{
			// Clearing the slots first means unused slots end up null, so their pages and labels
			// are cleared below.
			OutputKnob1 = null;
			OutputKnob2 = null;
			OutputKnob3 = null;
			OutputKnob4 = null;

			bool add = true;

			bool rightPageRequired = false;

			// With a previous output set, eligible outputs are skipped up to and including that
			// output. For example, with eligible A to J and LastShownOutput D, filling starts at
			// E. If that output is no longer in Mixer.Outputs, nothing is added.
			if(LastShownOutput != null)
				add = false;

			foreach (var output in Mixer.Outputs) {
				if(
					OutputTypes.Any(x => x.IsAssignableFrom(output.GetType()))
				) {
					// Disabled outputs are only skipped after the skipping phase ends, and they
					// never take a slot.
					if(!add) {
						if(output == LastShownOutput)
							add = true;
						continue;
					} else
						if(!output.Enabled)
							continue;

					if(OutputKnob1 == null) {
						OutputKnob1 = output;
						continue;
					} else if(OutputKnob2 == null) {
						OutputKnob2 = output;
						continue;
					} else if(OutputKnob3 == null) {
						OutputKnob3 = output;
						continue;
					} else if(OutputKnob4 == null) {
						OutputKnob4 = output;
						continue;
					} else {
						// A fifth eligible output means another page is needed. For example, 9
						// enabled outputs give pages of 4, 4 and 1, while 8 give exactly two
						// pages.
						rightPageRequired = true;
						break;
					}
				}
			}

			// A null output is passed to GetMixerEntityPage as well. The PageKnob setters copy the
			// returned page's name and image into the slot.
			PageKnob1 = pageManager.GetMixerEntityPage(OutputKnob1);
			PageKnob2 = pageManager.GetMixerEntityPage(OutputKnob2);
			PageKnob3 = pageManager.GetMixerEntityPage(OutputKnob3);
			PageKnob4 = pageManager.GetMixerEntityPage(OutputKnob4);

			if (rightPageRequired)
				PageRight = CreateOutputsPage();
			else
				PageRight = null;
		}

    /// <summary>
    /// Writes an output's custom name into the label of its slot, but only when the name is
    /// non-empty and differs from Name. Otherwise the label stays as cleared by the base refresh.
    /// Entities that are not outputs, or not in a slot, are ignored.
    /// </summary>
    public void SetCustomName(ICustomNameEntity entity)
    {
			var output = entity as Output;

			if (output == null)
				return;


			if (DisplayObserver == null)
				return;

			string customLabelName = string.Empty;

			if (output == OutputKnob1)
			{
				customLabelName = "lblCustomName1";
			}
			else if (output == OutputKnob2)
			{
				customLabelName = "lblCustomName2";
			}
			else if (output == OutputKnob3)
			{
				customLabelName = "lblCustomName3";
			}
			else if (output == OutputKnob4)
			{
				customLabelName = "lblCustomName4";
			}
			else
			{
				return;
			}

			if (!string.IsNullOrEmpty(output.CustomName) && output.CustomName!=output.Name)
			{
				DisplayObserver.PageUpdateRequest(
					DisplayHelper.GetPropertyUpdate(customLabelName, "textPrimary", output.CustomName)
				);
			}
		}

    private MainMenuOutputsPage CreateOutputsPage()
    {
      MainMenuOutputsPage pageCommonOutputs = new MainMenuOutputsPage(pageManager, false);

      // The new page continues after this page's fourth output.
      pageCommonOutputs.LastShownOutput = this.OutputKnob4;
      pageCommonOutputs.OutputTypes = this.OutputTypes;
      pageCommonOutputs.Mixer = this.Mixer;
      pageCommonOutputs.DisplayObserver = this.DisplayObserver;
      // Sharing the stack and name keeps the menu path the same across the chain. PageLeft links
      // back here so the page counter can count back to this page.
      pageCommonOutputs.PageStack = this.PageStack;
      pageCommonOutputs.PageName = this.PageName;
      pageCommonOutputs.PageLeft = this;
      // Each new page runs CreateNextPage itself, so the whole chain is built at once.
      pageCommonOutputs.CreateNextPage();

      return pageCommonOutputs;
    }

  }
}
