/*
 * Turns a connected MIDI device into a surface object. It scans types implementing IMidiSurface,
 * keeps concrete classes whose SurfaceDeviceNameAttribute text appears in the device name, and
 * creates the first match. It then applies the device's channel offset and opens the surface
 * through a DryWetMidi interface. The factory also lists connected devices through a short-lived
 * interface.
 */
using GalvoRo.Helpers.Assembly;
using MidiDevices.Devices.AkaiMidiMix;
using MidiDevices.InterfaceWrapper;
using OxygenEngine.Plugins.Surface.Attributes;
using OxygenEngine.Plugins.Surface.Interfaces;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Surface.Midi
{
    public class MidiSurfaceFactory
    {
        public static IMidiSurface CreateMidiSurface(MidiDevices.InterfaceWrapper.MidiDeviceData device)
        {
            // A null device or a device without a name gives no surface.
            if (device == null) return null;
            if (string.IsNullOrEmpty(device.Name))
                return null;

            // get midi surfaceinterface type
            Type midiSurfaceType = typeof(IMidiSurface);

            // get all types that implements IMidiSurface
            IEnumerable<Type> midiSurfaceClassTypes = AssemblyHelper.GetAllTypes<IMidiSurface>();

            // Only concrete classes survive these checks. The first type accepted, in the order
            // AssemblyHelper returns them, wins.
            foreach (var midiSurfaceClassType in midiSurfaceClassTypes)
            {
                if (!midiSurfaceType.IsAssignableFrom(midiSurfaceClassType))
                    continue;
                if (midiSurfaceClassType.IsInterface)
                    continue;
                if (!midiSurfaceClassType.IsClass)
                    continue;

                // Every concrete IMidiSurface must carry SurfaceDeviceNameAttribute, because
                // indexing [0] on an empty attribute array throws.
                SurfaceDeviceNameAttribute nameAttrib = (SurfaceDeviceNameAttribute)Attribute.GetCustomAttributes(midiSurfaceClassType, typeof(SurfaceDeviceNameAttribute))[0];

                // This is a case-sensitive substring match, so a device named "MIDI Mix 2" matches
                // the tag "MIDI Mix".
                if (!device.Name.Contains(nameAttrib.DeviceName))
                    continue;


                // Each matched class needs a public constructor that takes a single
                // MidiDeviceData.
                IMidiSurface surface = Activator.CreateInstance(midiSurfaceClassType, new object[] { device }) as IMidiSurface;
                // StartingChannelID is one-based, so 9 gives an offset of 8. A value of zero or
                // less leaves the offset unchanged.
                if (device.StartingChannelID > 0)
                    surface.ChannelIdOffset = device.StartingChannelID - 1;

                if (surface != null)
                    surface.InitializeMidi(device.Name, new DryWetMidiInterface());

                return surface;
            }

            return null;
            
        }

        /// <summary>
        /// The interface is disposed once the device list has been returned.
        /// </summary>
        public static List<MidiDevices.InterfaceWrapper.MidiDeviceData> GetConnectedDevices()
        {
            using (IMidiInterface midiInterface = new DryWetMidiInterface())
            {
                return midiInterface.GetConnectedDevices();
            }
        }
    }
}
