namespace OxygenRemoter.Common.MixersModel
{
    /// <summary>
    /// Source of a Monitor event: a monitoring output (studio or control room) or one of its
    /// level knobs, a talkback button or a snapshot button.
    /// </summary>
    public enum MixerType
    {
        None,
        Studio,
        ControlRoom,
        StudioSpeaker,
        StudioHeadphones,
        ControlRoomSpeaker,
        ControlRoomHeadphones,
        TalkBack1,
        TalkBack2,
        TalkBack3,
        TalkBack4,
        Snapshot1,
        Snapshot2,
        Snapshot3,
        Snapshot4
    }
}
