/*
 * Keeps the application to one running instance through a named mutex that is claimed at startup
 * and released on exit or on any unhandled exception. Startup also moves the working directory
 * into a folder under local application data. It hooks both the AppDomain and Windows Forms
 * exception events. Each of those handlers releases the mutex, hands the exception to a lazily
 * built bug reporter and kills the process. CheckForUpdates downloads update info and, on the UI
 * thread, asks the user whether to open the update dialog.
 */
using AbBugReporter;
using AlbeLix.Enums;
using AbUpdater;
using AbUpdater.GUI;
using Microsoft.Win32;
using System;
using System.Windows;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Windows.Threading;

namespace Google_
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Passed to both the bug reporter and the update check.
        /// </summary>
        public static LicenseTypeEnum LicenseType = LicenseTypeEnum.Request;
        private static readonly String MUTEXNAME = "Obrotia.gclient";
        private static Mutex s_mutex = null;

        public static BugReportManager s_bugReporter = null;
        public static BugReportManager BugReporter
        {
            get
            {
                if (s_bugReporter == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // Builds a float from the major and minor numbers, so version 1.5 gives the
                    // text "1.5" and the value 1.5; invariant culture keeps '.' as the decimal
                    // separator whatever the user's locale is.
                    float version = float.Parse(string.Format("{0}.{1}", assembly.GetName().Version.Major, assembly.GetName().Version.Minor), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    s_bugReporter = new BugReportManager(assembly.GetName().Name, version, LicenseType, Settings.Language, true);
                }

                return s_bugReporter;
            }
        }
        
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // check for single instance
            bool bCreatedNew = false;
            // Asks for initial ownership; bCreatedNew is false when another process already holds
            // a mutex of this name, and this instance then shuts down before setting up anything.
            Mutex currentMutex = new Mutex(true, MUTEXNAME, out bCreatedNew);
            if (!bCreatedNew)
            {
                Application.Current.Shutdown();
                return;
            }
            // Kept in a static field so the mutex stays referenced for the whole run and can be
            // released later.
            s_mutex = currentMutex;

            // change directory to local appdata
            String folder = String.Format("{0}\\Obrotia",
                   Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Directory.CreateDirectory(folder);
            // From here on, relative file paths resolve inside this folder.
            Directory.SetCurrentDirectory(folder);

            // add error event handler
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
        }

        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex, which can happen
        /// when an exception handler runs on another thread; that exception is ignored.
        /// </summary>
        private static void ReleaseMyMutex()
        {
            try
            {
                if (s_mutex != null)
                    s_mutex.ReleaseMutex();
            }
            catch (Exception)
            {
            }
        }

        void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            if (e.Exception is OutOfMemoryException)
            {
                MessageBox.Show(e.Exception.Message);
            }

            ReleaseMyMutex();
            BugReporter.Show(e.Exception);
            // Kill ends the process at once without raising the Exit event, so the mutex is
            // released explicitly beforehand.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is OutOfMemoryException)
            {
                MessageBox.Show((e.ExceptionObject as OutOfMemoryException).Message);
            }

            ReleaseMyMutex();

            BugReporter.Show((Exception)e.ExceptionObject);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ReleaseMyMutex();
        }

        static bool checkingUpdates = false;
        /// <summary>
        /// Returns true when an update prompt was shown or a check is already running, and false
        /// when no major or settings update exists or the check threw.
        /// </summary>
        public static bool CheckForUpdates()
        {
            bool bStarted = false;

            // Set while a check runs, so a second call meanwhile prompts nothing and returns true.
            if (!checkingUpdates)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                float version = float.Parse(string.Format("{0}.{1}", assembly.GetName().Version.Major, assembly.GetName().Version.Minor),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                checkingUpdates = true;
                try
                {
                    ManualUpdateCheck muc = new ManualUpdateCheck(assembly.GetName().Name, version, 
                        LicenseType, Settings.Language,
                        Settings.SettingsKeeper);

                    muc.DownloadUpdateInfo();
                    if (muc.HasMajorUpdate() || muc.HasSettingsUpdate())
                    {
                        // Dispatcher.Invoke blocks until the prompt and any dialog close, so
                        // checkingUpdates stays set for that whole time.
                        bStarted = true;

                        // The prompt and dialog must run on the UI thread, because the check itself
                        // may run off it, where MainWindow can't be read.
                        Application.Current.Dispatcher.Invoke((ThreadStart)delegate
                        {
                            try
                            {
                                if (System.Windows.MessageBox.Show(Settings.Language.GetEntry("msg.update.now"), "GClient", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    GuiBasedUpdateCheck gu = new GuiBasedUpdateCheck(muc, Settings.Language);
                                    gu.ShowDialog();
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        });
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Cleared even when downloading or prompting fails, so later calls can check
                    // again.
                    checkingUpdates = false;
                }
            }
            else
                bStarted = true;

            return bStarted;
        }
    }
}
