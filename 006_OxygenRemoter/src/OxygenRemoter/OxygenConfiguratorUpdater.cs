/*
 * Points the inherited updater at one FTP folder, version file and setup file, giving the beta
 * channel the same names as the release channel.
 */
using GalvoRo.Updater;

namespace OxygenRemoter {
    public class OxygenConfiguratorUpdater : DeviceUpdater {
        public OxygenConfiguratorUpdater() : base() {
            ftpVersionFileName = @"Ver-OxygenConfigurator.txt";
            ftpVersionFileNameBeta = @"Ver-OxygenConfigurator.txt";

            ftpAddress = @"ftp://ftp.vendor.example/OxygenRemoter/";

            updateFileName = @"OxygenConfiguratorSetup.exe";
            updateFileNameBeta = @"OxygenConfiguratorSetup.exe";
        }
    }
}
