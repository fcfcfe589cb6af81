/*
 * Designers of LinearScale and DigitalDateTimeClock: like the designers beside their siblings,
 * they hide from the property grid the layout and background entries that the controls ignore.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Designers
{
    internal class LinearScaleDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            properties.Remove("AutoScroll");
            properties.Remove("AutoScrollMargin");
            properties.Remove("AutoScrollMinSize");
            properties.Remove("AutoSize");
            properties.Remove("AutoSizeMode");
            properties.Remove("AutoValidate");
            properties.Remove("BackgroundImage");
            properties.Remove("BackgroundImageLayout");
            properties.Remove("BorderStyle");
            properties.Remove("Padding");
            properties.Remove("Text");
        }
    }
}

namespace OxygenControlsLibrary.Controls
{
    internal class DigitalDateTimeClockDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            properties.Remove("AutoScroll");
            properties.Remove("AutoScrollMargin");
            properties.Remove("AutoScrollMinSize");
            properties.Remove("AutoSize");
            properties.Remove("AutoSizeMode");
            properties.Remove("AutoValidate");
            properties.Remove("BackgroundImage");
            properties.Remove("BackgroundImageLayout");
            properties.Remove("BorderStyle");
            properties.Remove("Padding");
            properties.Remove("Text");
        }
    }
}
