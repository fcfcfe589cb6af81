/*
 * Reuses the wheel logic as a popup. Initialize sends one init message carrying the description,
 * values, disabled values, position and timeout. Later turns send only value changes, and only
 * while the popup shows. Confirming or disposing sends a hide, once. Saved-value updates are never
 * sent, and each confirmation becomes the saved value at once.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{
    /// <summary>
    /// A wheel shown as a popup over the current page (SHOW_WHEEL): opened with Initialize(current value),
    /// turned with Increase/Decrease, confirmed with SetValue, which hands the value on and closes the popup.
    /// </summary>
    public class PopupWheelWidgetController : WheelWidgetController
    {
        public const int PopupTimeoutMsec = 10000;

        private bool showing;

        public PopupWheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode) : base(displayObserver, mode, string.Empty)
        {
            this.UpdateValueInternally = true;
            this.RestoreSaveValueOnDispose = false;
        }

        public override void Initialize()
        {
            this.Initialize(this.SavedValue);
        }

        public void Initialize(int currentValue)
        {
            // Runs before showing is set, so on a first open the instant value is not sent on its
            // own; the init message carries it.
            this.UpdateValue(false, currentValue);
            this.showing = true;
            this.SendUpdate(DisplayHelper.GetWheelInit(this.Description, this.WheelValues.ToArray(), this.DisabledValues?.ToArray(), currentValue, PopupTimeoutMsec));
        }

        public override void SetValue()
        {
            base.SetValue();
            // Hides even when base.SetValue returned early on a disabled wheel or a failed
            // validation.
            this.Hide();
        }

        public override void Dispose()
        {
            base.Dispose();
            this.Hide();
        }

        protected override void SendInstantValue()
        {
            if (this.showing)
                this.SendUpdate(DisplayHelper.GetWheelvalueChange(this.InstantValue));
        }

        protected override void SendSavedValue()
        {
        }

        private void Hide()
        {
            if (!this.showing)
                return;

            this.showing = false;
            this.SendUpdate(DisplayHelper.GetWheelHide());
        }
    }
}
