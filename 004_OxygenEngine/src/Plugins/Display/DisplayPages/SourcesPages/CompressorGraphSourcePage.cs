/*
 * Graph source page that, after the standard refresh, shows the name of the loaded compressor
 * snapshot on lblCustomName1.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class CompressorGraphSourcePage : AbstractGraphSourcePage
    {
        public override void Refresh()
        {
            base.Refresh();

            // Source must be set before Refresh; a null or empty snapshot name sends nothing, so
            // the label keeps its previous text.
            var name = Source.CompressorLoadedSnapshotName;
            if (!String.IsNullOrEmpty(name))  DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblCustomName1", "textPrimary", name));
        }
    }
}
