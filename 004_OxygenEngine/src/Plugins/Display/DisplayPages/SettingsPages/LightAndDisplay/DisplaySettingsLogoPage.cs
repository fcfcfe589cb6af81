/*
 * Replaces or removes the custom home-page logo on knob presses. Slot 1 copies the image from the
 * USB mount into the product-data folder, overwriting any earlier copy; slot 2 deletes that copy;
 * other knobs go to the base page. After a successful change the surfaces are asked to reload the
 * logo, while failures are shown as a message and skip the reload.
 */
using System;
using System.IO;
using GalvoRo;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Custom logo of the home pages: slot 1 takes the logo from the USB key into the product data, slot 2 goes back to the default logo.
    /// </summary>
    public class DisplaySettingsLogoPage : AbstractChannelsStatusPage
    {
        private const string UsbLogoPath = "/mnt/p5/logo_taltavio.png";

        public DisplaySettingsLogoPage()
        {
            this.LabelSlot1 = "LOAD FROM USB";
            this.LabelSlot2 = "DEFAULT LOGO";
        }

        private static string CustomLogoPath => SystemHelper.AdditionalFoldersRootPath + "/product-data/display/logo_taltavio.png";

        public override void KnobPress(int index)
        {
            try
            {
                if (index == 1)
                {
                    // A missing file on the key is reported and leaves the current logo untouched.
                    if (!File.Exists(UsbLogoPath))
                    {
                        EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "No logo_taltavio.png on the USB key");
                        return;
                    }

                    // CreateDirectory does nothing when the folder already exists, so the first
                    // copy also finds its target folder.
                    Directory.CreateDirectory(Path.GetDirectoryName(CustomLogoPath));
                    File.Copy(UsbLogoPath, CustomLogoPath, true);
                }
                else if (index == 2)
                {
                    if (File.Exists(CustomLogoPath))
                        File.Delete(CustomLogoPath);
                }
                else
                {
                    // Returning here keeps RefreshLogo from being invoked for presses this page
                    // does not handle.
                    base.KnobPress(index);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the copy or the delete ends here, and the logo is not
                // reloaded.
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Logo not changed: " + ex.Message);
                return;
            }

            SurfaceManager.Instance.InvokeMethod("RefreshLogo");
        }
    }
}
