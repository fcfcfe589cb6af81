/*
 * What a version file or the update server tells of a release: its version, release type, build
 * type, CPU, package size and build date.
 */
using System;

namespace GalvoRo.Updater
{
    public class UpdateVersionInfo
    {
        public string Version { get; set; } = string.Empty;

        public UpdateReleaseType ReleaseType { get; set; } = UpdateReleaseType.release;

        public string BuildType { get; set; } = string.Empty;

        public string Cpu { get; set; } = string.Empty;

        public long FileSize { get; set; }

        public DateTime Date { get; set; } = DateTime.MinValue;

        public UpdateVersionInfo()
        {
        }

        public UpdateVersionInfo(string buildType, string cpu, long fileSize, DateTime date, UpdateReleaseType type)
        {
            this.BuildType = buildType;
            this.Cpu = cpu;
            this.FileSize = fileSize;
            this.Date = date;
            this.ReleaseType = type;
        }
    }
}
