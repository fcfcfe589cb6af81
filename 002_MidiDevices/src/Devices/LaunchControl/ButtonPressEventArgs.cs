/*
 * Tells which control of a Launch Control XL was pressed or moved: its ID (1-8 for a channel strip,
 * 0-3 for the effect buttons, 0/1 for up-down and left-right), its type and the value it sent.
 */
using System;

namespace MidiDevices.Devices.LaunchControl
{
    public class ButtonPressEventArgs : EventArgs
    {
        public ButtonPressEventArgs(int id, ControlType type, int value)
        {
            this.ID = id;
            this.Type = type;
            this.Value = value;
        }

        public int ID { get; }
        public ControlType Type { get; }
        public int Value { get; }
    }
}
