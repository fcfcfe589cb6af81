/*
 * Snapshot of product, key and machine data that QuasarDispenser.Send fills and serializes with
 * System.Text.Json. The property names become the JSON keys, so renaming a property changes the
 * payload.
 */
using QuaraTo;
using System;
namespace GalvoRo.TaltavioQuasar
{
    public class QuasarInfo
    {
        public DateTime BuildTime { get; set; }
        public string OSVersion { get; set; }
        public string PCName { get; set; }
        public string PublicIP { get; set; }
        public string LocalIP { get; set; }
        public string SerialNumber { get; set; }
        public string Version { get; set; }
        public DateTime StartTime { get; set; }
        public ProductCategory Product { get; set; }
        public QuasarProductType Type { get; set; }
        public string Instance { get; set; }
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Whole days since StartTime, truncated.
        /// </summary>
        public int RunningDays { get; set; }
        public KeyType KeyType { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string Domain { get; set; }
        public string MacAddress { get; set; }
        public string MachineID { get; set; }
    }
}//Eof Namespace
