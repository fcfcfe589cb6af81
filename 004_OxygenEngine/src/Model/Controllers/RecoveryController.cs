/*
 * Talks to a separate recovery process through files under fixed system paths. It requests a
 * product backup by touching a flag file and requests an SD format by writing a command file. It
 * reads the SD state, the last command result and the last clone time, and it reports the backup
 * state from marker files. The backup is reported as successful only after this instance has
 * requested one.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Model.Controllers
{
    public class RecoveryController
    {
        bool productBackupRequested = false;

        /// <summary>
        /// Returns false when the touch process cannot be started or fails to run. The request flag
        /// is set only on success, and it drives the success state in
        /// GetRecoveryCreateCommandStatus.
        /// </summary>
        public bool ExecuteProductBackup()
        {
            try
            {
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start("touch", "/tmp/product/sync_request"))
                {
                    process.WaitForExit();
                }
            }
            catch
            {
                return false;
            }

            productBackupRequested = true;

            return true;
        }

        /// <summary>
        /// Replaces the command file's contents with the single word "format". Returns false on any
        /// write failure.
        /// </summary>
        public bool ExecuteSdCardFormat()
        {
            //scrivo comando nel file di comunicazione con la recovery
            string CMD_FILE = "/tmp/product/upd_cmd";

            try
            {
                using (StreamWriter writer = new StreamWriter(CMD_FILE))
                {
                    writer.WriteLine("format");
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing status file yields all defaults. A parse error returns whatever fields were
        /// set before it, and the later two reads are skipped. Numeric flags count as true when
        /// greater than zero.
        /// </summary>
        public RecoverySdStatus GetSdStatus()
        {
            RecoverySdStatus retVal = new RecoverySdStatus();
            string tempFile = "/tmp/product/sd_status.json";

            if (!File.Exists(tempFile))
                return retVal;

            string fileContent = String.Empty;

            try
            {
                using (StreamReader reader = new StreamReader(tempFile))
                {
                    fileContent = reader.ReadToEnd();
                }

                JObject jsonObject = null;
                jsonObject = JObject.Parse(fileContent);

                if (jsonObject.ContainsKey("SD_Inside"))
                    retVal.SdCardPresent = jsonObject["SD_Inside"].ToObject<int>() > 0;

                if (jsonObject.ContainsKey("SD_Mounted"))
                    retVal.SdCardMounted = jsonObject["SD_Mounted"].ToObject<int>() > 0;

                if (jsonObject.ContainsKey("SD_FileSystem"))
                    retVal.SdCardFS = jsonObject["SD_FileSystem"].ToString();

                if (jsonObject.ContainsKey("SD_Structure"))
                    retVal.SdCardDataOk = jsonObject["SD_Structure"].ToObject<int>() > 0;
            }
            catch
            {
                return retVal;
            }

            try
            {
                //leggo i risultati dell'ultimo comando
                tempFile = "/tmp/product/resp_cmd";

                string fileContent2 = String.Empty;
                using (StreamReader reader2 = new StreamReader(tempFile))
                {
                    fileContent2 = reader2.ReadToEnd().Trim();
                }

                // Matches substrings in this order, so text holding several tokens resolves to the
                // first one checked. Unrecognized text leaves the default, no_info.
                if (fileContent2.Contains("no_info"))
                    retVal.LastSdCommandResult = RecoverySdCommandStatus.no_info;
                else if (fileContent2.Contains("no_sd"))
                    retVal.LastSdCommandResult = RecoverySdCommandStatus.no_sd;
                else if (fileContent2.Contains("format_ok"))
                    retVal.LastSdCommandResult = RecoverySdCommandStatus.format_ok;
                else if (fileContent2.Contains("format_failure"))
                    retVal.LastSdCommandResult = RecoverySdCommandStatus.foramt_failure;
            }
            catch
            {
                retVal.LastSdCommandResult = RecoverySdCommandStatus.no_info;
            }

            try
            {
                //leggo la data dell'ultimo clone
                tempFile = "/mnt/usr_sd1/userdata/clone/last_clone";
                using (StreamReader reader3 = new StreamReader(tempFile))
                {
                    retVal.LastSdCloneTimeStamp = reader3.ReadToEnd().Trim();
                }
            }
            catch
            {
                // "none" marks a missing or unreadable clone timestamp.
                retVal.LastSdCloneTimeStamp = "none";
            }

            return retVal;
        }

        public RecoveryCreateCommandStatus GetRecoveryCreateCommandStatus()
        {
            // Priority: error, then running, then success (only after a backup request here),
            // otherwise idle.
            RecoveryCreateCommandStatus retVal = RecoveryCreateCommandStatus.idle;

            if (File.Exists("/tmp/product/sync_error"))
                retVal = RecoveryCreateCommandStatus.error;
            else if (File.Exists("/tmp/product/sync_running"))
                retVal = RecoveryCreateCommandStatus.running;
            else if (productBackupRequested)
                retVal = RecoveryCreateCommandStatus.success;

            return retVal;
        }

        public bool EmergencyMode
        {
            get
            {
                return File.Exists("/product/emergency_overlay");
            }
        }

        public bool DebugMode
        {
            get
            {
                return File.Exists("/root/debug_mode");
            }
        }
    }
}
