namespace OxygenEngine.Plugins.Display
{
    /// <summary>
    /// Names of the widgets and properties of the menu templates that pages update.
    /// </summary>
    public static class WidgetUpdateConstants
    {
        public const string knob1 = "knob1";
        public const string knob2 = "knob2";
        public const string knob3 = "knob3";
        public const string knob4 = "knob4";
        public const string wheel1 = "wheel1";
        public const string lblCustomName2 = "lblCustomName2";
        public const string textPrimary = "textPrimary";
    }
}
