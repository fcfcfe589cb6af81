/*
 * Handlers of the ValueChanged events of Slider, Fader and Knob.
 */
namespace OxygenControlsLibrary.Controls
{
    public delegate void SliderValueChangedHandler(object sender, SliderEventArgs e);

    public delegate void FaderValueChangedHandler(object sender, FaderEventArgs e);

    public delegate void KnobValueChangedHandler(object sender, KnobEventArgs e);
}
