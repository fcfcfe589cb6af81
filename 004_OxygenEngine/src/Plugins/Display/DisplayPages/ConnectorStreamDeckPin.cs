namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// Pins of the stream-deck connector, used as keys of the custom GPI status.
    /// </summary>
    public enum ConnectorStreamDeckPin
    {
        StreamDeck2 = 2,
        StreamDeck3 = 3,
        StreamDeck4 = 4,
        StreamDeck5 = 5,
        StreamDeck6 = 6
    }
}
