/*
 * Starts the application. Main reads an instance number from the command line, sets up
 * per-instance settings and file logging, and recreates a Temp folder. It then shows a splash
 * screen with staged progress and routes unhandled exceptions to an exception manager. Next it
 * checks that the instance is 1 to 4 and not already running, and finally builds, initializes and
 * runs the main form. The instance number feeds the settings file name and the single-instance
 * key, so it is settled first. The exception callbacks log the error, end the process for two
 * recognised startup failures, and otherwise ask the user whether to continue.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TaltavioFormsCore.Forms;
using OxygenControlsLibrary;
using OxygenControlsLibrary.Controls;
using OxygenControlsLibrary.Editors;
using OxygenRemoterCore.Controls.Buttons;
using GalvoRo;
using GalvoRo.Logger;
using GalvoRo.Logger.implementations.FileLoggers;
using GalvoRo.Logger.interfaces;
using OxygenEngine.Plugins;

namespace OxygenRemoter
{
    internal static class Program
    {
        #region Static fields

        public static String AppName = "Oxygen Remoter";
        public static String AppInstance = "Remoter";
        public static String AppVersion = String.Empty;
        public static String AppFirstRelease = String.Empty;
        /// <summary>
        /// Set in Main from the command line; it is 0 until then.
        /// </summary>
        public static Int32 Instance = 0;
        public static String AppPluginFolder = string.Empty;
        /// <summary>
        /// Windows temp folder
        /// </summary>
        public static String AppTempFolder = String.Empty;
        /// <summary>
        /// Command line
        /// </summary>
        private static String CommandLine = String.Empty;
        private static SplashForm m_SplashForm = null;
        /// <summary>
        /// Accent color applied to the splash screen captions.
        /// </summary>
        private static System.Drawing.Color AppColor = System.Drawing.Color.FromArgb(255, 237, 156, 0);

        #endregion /Static fields

        #region [Main] Static fields

        private static String SupportEmail = "support@vendor.example";
        private static ExceptionManager excManager = null;
        private static YearMonthLoggerLE AppLogger = null;

        #endregion [Main] Static fields

        #region [Main] Methods

        /// <summary>
        /// Main application entry point
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            String sInstance = "1";

            CommandLine = String.Join(" ", args);

            if (args != null)
            {
                foreach (String sArg in args)
                {
                    if (String.IsNullOrEmpty(sArg))
                    {
                        continue;
                    }
                    String sTrim = sArg.Trim();

                    if (String.IsNullOrEmpty(sTrim))
                    {
                        continue;
                    }

                    Int32 iOut;

                    // Any argument that parses as an integer sets the instance, and a later one
                    // overrides an earlier one. Non-numeric arguments are ignored. An argument of
                    // 0 maps to 1, so "0" and no arguments both give instance 1. Values such as
                    // "-3" or "7" pass through here and are rejected later by the range check.
                    if (Int32.TryParse(sTrim, out iOut))
                    {
                        if (iOut == 0)
                            sInstance = "1";
                        else
                            sInstance = iOut.ToString();
                    }
                }
            }

            // sInstance always holds the text of an Int32 here, so this conversion cannot fail.
            Instance = System.Convert.ToInt32(sInstance);

            // The settings file name includes the instance number, so instance 2 uses AppName +
            // "2.xml" and instances do not share settings.
            ApplicationInfo.Instance.Initialize( AppName, Instance, String.Empty, AppName + Instance + ".xml");

            AppLogger = new YearMonthLoggerLE();
            AppLogger.Application = AppName;
            AppLogger.FileExtension = "txt";
            AppLogger.FileRootName = "%y%m%d_" + AppName;
            AppLogger.RootFolder = ApplicationInfo.Instance.LogFolder;
            LoggerEngine.Instance.AddAppender(AppLogger);

            LoggerEngine.Instance.AppendLog(Environment.Is64BitProcess ? AppName + " is a 64bit process." : AppName + " is a 32bit process.", ENUM_LogType.Info);

            DirectoryInfo diTemp = null;

            try
            {
                // Any existing Temp folder is deleted recursively at startup. A failure is logged
                // as critical rather than stopping startup, and the finally block creates the
                // folder when diTemp reports it absent.
                AppTempFolder = Path.Combine(
                        ApplicationInfo.Instance.SettingsDirectory,
                        "Temp"
                    );
                diTemp = new DirectoryInfo(AppTempFolder);
                if (diTemp.Exists) diTemp.Delete(true);
            }
            catch (Exception deleteException)
            {
                LoggerEngine.Instance.AppendLog(AppName + " failed to remove Temp folder: " + deleteException.Message, ENUM_LogType.Critical);
            }
            finally
            {
                if (diTemp != null && !diTemp.Exists) diTemp.Create();
            }


            // The null-conditional chain leaves AppVersion null if any step yields null.
            AppVersion = Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString();
            AppFirstRelease = "2017";

            String fullPath = Assembly.GetEntryAssembly()?.Location;
            // GetEntryAssembly can return null, so the executing assembly is used instead. Plugins
            // are expected in a "Plugin" folder beside that assembly.
            if (String.IsNullOrEmpty(fullPath)) fullPath = Assembly.GetExecutingAssembly().Location;
            AppPluginFolder = Path.Combine(Path.GetDirectoryName(fullPath), "Plugin");

            m_SplashForm = new SplashForm(OxygenRemoterCore.Properties.Resources.remoter_splash, Assembly.GetExecutingAssembly());
            m_SplashForm.CaptionColor = AppColor;
            m_SplashForm.SubCaptionColor = AppColor;
            m_SplashForm.VersionCaption = "[" + AppVersion + "]";
            m_SplashForm.TopMost = true;

            // The splash runs asynchronously. The short sleeps between steps keep each progress
            // message on screen briefly.
            m_SplashForm.AsyncShow();
            m_SplashForm.AsyncShowProgress("Initializing application...", 20);

            Thread.Sleep(250);

            #region Exception Manageer Initialization 

            excManager = ExceptionManagerSingleton.Instance;
            excManager.Recipient = "developer@vendor.example";
            excManager.ApplicationName = AppName;
            excManager.GrabDesktop = false;
            excManager.UseGmail = true;
            excManager.SMTPUsername = "<smtp-username>";
            excManager.SMTPPassword = "<smtp-password>";
            excManager.SendAlsoIndebug = false;


            // OnExceptionSending may end the process for known errors, and OnExceptionSent asks
            // the user whether to go on. Both UI-thread and other-thread unhandled exceptions are
            // passed to the exception manager.
            excManager.OnExceptionSending += new ExceptionManager.OnExceptionSendingHandler(excManager_OnExceptionSending);
            excManager.OnExceptionSent += new ExceptionManager.ExceptionSentHandler(excManager_OnExceptionSent);
            excManager.OnExceptionReceived += new ExceptionManager.ExceptionArrivedHandler(excManager_OnExceptionReceived);

            // Add the event handlerfor handling UI thread exceptions to the event.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(excManager.ThreadExceptionDelegate);

            // Add the event handler for handling non-UI thread exceptions to the event. 
            AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(excManager.DomainExceptionDelegate);


            #endregion /Exception Manageer Initialization 

            m_SplashForm.AsyncShowProgress("Loading resources...", 40);

            Thread.Sleep(250);

            m_SplashForm.AsyncShowProgress("Initializing audio devices...", 60);

            Thread.Sleep(250);

            m_SplashForm.AsyncShowProgress("Check application instance...", 65);

            AppInstance = "Oxygen Remoter " + Instance.ToString();
            // Only instances 1 to 4 are accepted. For example, 5 logs a critical message, closes
            // the splash and shows a warning before any form is built. The single "|" evaluates
            // both comparisons but gives the same result as "||".
            if (Instance < 1 | Instance > 4)
            {
                String sErrorMessage = string.Format("Instance #{0} is not a valid value. The application will be closed.", Instance);
                LoggerEngine.Instance.AppendLog(sErrorMessage, ENUM_LogType.Critical);

                m_SplashForm.AsyncShowProgress("Bye...", 100);
                System.Threading.Thread.Sleep(250);
                m_SplashForm.AsyncClose();
                m_SplashForm.Dispose();

                MessageBox.Show(sErrorMessage, AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // detect multi instance
            String fullName = AppName + "|" + sInstance;

            // The key includes the instance number, so different instances can run side by side
            // while a second copy of the same instance is refused.
            if (_Windows.IsSecondInstance(fullName))
            {
                m_SplashForm.AsyncShowProgress("Bye...", 100);
                System.Threading.Thread.Sleep(250);
                m_SplashForm.AsyncClose();
                m_SplashForm.Dispose();

                MessageBox.Show(AppName + " is already running on this machine.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            m_SplashForm.AsyncShowProgress("Initializing engine...", 70);

            FrmMain frmMain = new FrmMain();
            frmMain.Activate();

            m_SplashForm.AsyncShowProgress("Loading settings...", 80);

            // The result decides whether the message loop runs. On failure the splash shows
            // "Failed..." and Main returns without showing a message box.
            Boolean bSuccess = frmMain.Initialize();

            if (bSuccess)
                m_SplashForm.AsyncShowProgress("Ready...", 100);
            else
                m_SplashForm.AsyncShowProgress("Failed...", 100);

            System.Threading.Thread.Sleep(150);
            m_SplashForm.AsyncClose();
            m_SplashForm.Dispose();

            if (bSuccess) Application.Run(frmMain);
        }

        // The event handler called before an unhandled exception is reported.
        static void excManager_OnExceptionSending(ExceptionManager sender, ExceptionEventArgs arg)
        {
            // Nothing is logged or checked when the argument, the exception or its message is
            // missing or empty. Otherwise the message and stack trace are logged before the checks
            // below.
            if (arg == null) return;
            if (arg.Exception == null) return;

            String ExceptionString = arg.Exception.Message;
            if (String.IsNullOrEmpty(ExceptionString)) return;

            LoggerEngine.Instance.AppendLog(
                    "Unhandled exception. Exception: " + (ExceptionString != null ? ExceptionString : "") +
                    Environment.NewLine +
                    "StackTrace: " + arg.Exception.StackTrace,
                    ENUM_LogType.Exception
                );

            /*
             * {0F56D2E7-033C-4A05-BCDA-DF58C9BBF06F} and 'MLPROXYLib.IMLProxy2' and CoMLProxyClass
             * {988CDFB8-09F0-43D4-BB86-B1613F41D940}
             */

            if (ExceptionString.Contains("{0F56D2E7-033C-4A05-BCDA-DF58C9BBF06F}") || ExceptionString.Contains("'MLPROXYLib.IMLProxy2'") || ExceptionString.Contains("CoMLProxyClass"))
            {

                // A message naming the first listed identifier, the interface or the proxy class
                // shows a reinstall hint, sets Cancel and exits with code 6. Messages matching
                // neither check return normally and reporting continues.
                MessageBox.Show("The system can't be initialized." +
                    String.Format("An older version of third part components may be installed. Please, try to reinstall {0} and reboot your pc.", AppName) +
                    Environment.NewLine +
                    "If the problem persists, please contact " + SupportEmail +
                    Environment.NewLine +
                    "The application will be closed.",
                    AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning
                );
                arg.Cancel = true;
                Thread.Sleep(4000);
                Environment.Exit(6);
            }

            // This check needs the "CLSID " prefix directly before the identifier. It is reached
            // only if the first check did not already exit the process.
            if (ExceptionString.Contains("CLSID {988CDFB8-09F0-43D4-BB86-B1613F41D940}"))
            {
                MessageBox.Show("The system can't be initialized. Please, reboot your pc."
                    + Environment.NewLine +
                    "If the problem persists, please contact " + SupportEmail +
                    Environment.NewLine +
                    "The application will be closed.",
                    AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning
                );
                arg.Cancel = true;
                Thread.Sleep(4000);
                Environment.Exit(6);
            }
        }

        // Confirmation that mail was sent.
        static void excManager_OnExceptionSent(Exception e, bool bResult)
        {
            // Runs after sending, whatever bResult is. Yes keeps the application running; No waits
            // four seconds and exits with code 6. The stack trace shown is cut to at most 500
            // characters, so a 1200-character trace shows its first 500, and a null trace adds
            // nothing.
            if (MessageBox.Show(
                    "Unhandled exception. Exception: " + e.Message +
                    Environment.NewLine +
                    "The application will continue but can be unstable. Do you want continue anyway?" +
                    Environment.NewLine +
                    Environment.NewLine +
                    "Developer Info:" +
                    Environment.NewLine +
                    e.StackTrace?.Substring(0, e.StackTrace.Length < 500 ? e.StackTrace.Length : 500),
                    AppName,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error
                ) == DialogResult.Yes)
                return;

            Thread.Sleep(4000);
            Environment.Exit(6);
        }

        static void excManager_OnExceptionReceived(Exception e)
        {
            if (e == null)
            {
            }
        }

        #endregion /Methods
    }
}
