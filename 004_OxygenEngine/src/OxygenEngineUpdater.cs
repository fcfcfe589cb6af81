/*
 * The engine's software updater: the version file and the update package on the update server named
 * by the engine's settings (the same names for the beta channel), the package's install script, the
 * downloaded and unzipped files in folders beside the program, and the program's own version file.
 */
using GalvoRo.Updater;
using System;
using System.IO;

namespace OxygenEngine
{
    public class OxygenEngineUpdater : DeviceUpdater
    {
        public OxygenEngineUpdater(string address) : base()
        {
            this.ftpVersionFileName = @"Ver-OxygenEngine.txt";
            this.ftpVersionFileNameBeta = @"Ver-OxygenEngine.txt";

            this.ftpAddress = address;
            this.qaLocalAddress = address;

            this.updateFileName = @"OxygenEngineUpdate.zip";
            this.updateFileNameBeta = @"OxygenEngineUpdate.zip";
            this.firmwareSHFilename = @"install.sh";

            this.updateDestinationPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "download");
            this.updateTempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update");
            this.versionFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "version.json");
            Directory.CreateDirectory(this.updateDestinationPath);
        }
    }
}
