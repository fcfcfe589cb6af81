/*
 * Extends the basic observer with three encoders, A, B and C, each reporting a double value for a
 * channel id. Adds parameterless presses for the up, down, left, right, device, mute, solo and
 * record buttons.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface ITripleEncoderSurfaceObserver : IBasicSurfaceObserver
    {
        void EncoderAChange(int channelId, double value);
        void EncoderBChange(int channelId, double value);
        void EncoderCChange(int channelId, double value);
        void ButtonUpPress();
        void ButtonDownPress();
        void ButtonLeftPress();
        void ButtonRightPress();
        void ButtonDevicePress();
        void ButtonMutePress();
        void ButtonSoloPress();
        void ButtonRecordPress();
    }
}
