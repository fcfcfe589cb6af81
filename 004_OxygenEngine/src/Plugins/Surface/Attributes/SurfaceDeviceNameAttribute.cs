/*
 * Tags a surface class with a device name that MidiSurfaceFactory looks for inside a connected
 * MIDI device's name.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Attributes
{
    public class SurfaceDeviceNameAttribute : Attribute
    {
        public string DeviceName { get; set; } = string.Empty;

        public SurfaceDeviceNameAttribute(string name)
            : base()
        {
            this.DeviceName = name;
        }
    }
}
