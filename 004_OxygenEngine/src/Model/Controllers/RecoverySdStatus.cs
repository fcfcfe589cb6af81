/*
 * Holds the SD card state read by RecoveryController. Flags default to false, strings default to
 * empty, and the last command result defaults to no_info.
 */
using System;

namespace OxygenEngine.Model.Controllers
{
    public class RecoverySdStatus
    {
        public bool SdCardPresent { get; set; }
        public bool SdCardMounted { get; set; }
        public bool SdCardDataOk { get; set; }
        public string SdCardFS { get; set; } = String.Empty;
        public string LastSdCloneTimeStamp { get; set; } = String.Empty;
        public RecoverySdCommandStatus LastSdCommandResult { get; set; } = RecoverySdCommandStatus.no_info;
    }
}
