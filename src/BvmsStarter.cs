namespace BvmsDesktop
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Starts processes ConfigClient.exe, ConfigWizard.exe and OperatorClient.Supervisor.exe
    /// </summary>
    internal class BvmsStarter : IDisposable
    {
        #region fields
        /// <summary>
        /// Each Process object is reused for every launch of its program. Start() with the same
        /// StartInfo launches a new instance and rebinds the object to it, so Id and HasExited
        /// always refer to the latest launch.
        /// </summary>
        private Process operatorClientProcess = new Process();
        private Process configClientProcess = new Process();
        private Process configWizardProcess = new Process();
        private Process dipSwCenterProcess = new Process();
        /// <summary>
        /// A flag is true only after a Start() call has not thrown. Until then the matching Process
        /// has no instance, and Id or HasExited must not be read.
        /// </summary>
        private bool wasOperatorClientStarted;
        private bool wasConfigClientStarted;
        private bool wasConfigWizardStarted;
        private bool wasDipSwCenterStarted;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes new instance of <see cref="BvmsStarter"/>.
        /// </summary>
        public BvmsStarter(bool autostartDipSwCenter = false)
        {
            // A 32-bit process on 64-bit Windows gets the x86 folder from
            // SpecialFolder.ProgramFiles, so both lookups can name the same folder.
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string binDirectory = programFiles + @"\Ixdalin\Vms\bin";

            // on x64 bit OS, the bin folder could be in the ProgramFilesX86 folder.
            if (!File.Exists(binDirectory + @"\OperatorClient.Supervisor.exe")
                || !File.Exists(binDirectory + @"\ConfigClient.exe")
                || !File.Exists(binDirectory + @"\ConfigWizard.exe"))
            {
                // The fallback is taken when any one of the three executables is missing. A file
                // missing here shows up later as a failed start.
                binDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Ixdalin\Vms\bin";
            }

            operatorClientProcess.StartInfo.FileName = binDirectory + @"\OperatorClient.Supervisor.exe";
            configClientProcess.StartInfo.FileName = binDirectory + @"\ConfigClient.exe";
            // Only the configuration client gets a working directory. The others inherit this
            // process's current directory.
            configClientProcess.StartInfo.WorkingDirectory = binDirectory;
            configWizardProcess.StartInfo.FileName = binDirectory + @"\ConfigWizard.exe";
            // The browser path is fixed and does not follow the bin folder fallback. The page
            // address is its only argument.
            dipSwCenterProcess.StartInfo.FileName = @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe";
            dipSwCenterProcess.StartInfo.Arguments = "https://localhost:44312";
            if (autostartDipSwCenter)
            {
                // This runs inside MainWindow's constructor, so the page opens before the window
                // is shown. A failure here is dropped without a message.
                StartDipSwCenter();
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Starts operator client process if necessary.
        /// </summary>
        /// <returns>Returns true if the process is started successfully or if it is already started,return false otherwise.</returns>
        public bool StartOperatorClient()
        {
            return CheckAndStartProcess(operatorClientProcess, ref wasOperatorClientStarted);
        }

        /// <summary>
        /// Starts configuration client process if necessary.
        /// </summary>
        /// <returns>Returns true if the process is started successfully or if it is already started,return false otherwise.</returns>
        public bool StartConfigClient()
        {
            return CheckAndStartProcess(configClientProcess, ref wasConfigClientStarted);
        }

        /// <summary>
        /// Starts configuration wizard process if necessary.
        /// </summary>
        /// <returns>Returns true if the process is started successfully or if it is already started,return false otherwise.</returns>
        public bool StartConfigWizard()
        {
            return CheckAndStartProcess(configWizardProcess, ref wasConfigWizardStarted);
        }

        /// <summary>
        /// Starts configuration dip switch center process if necessary.
        /// </summary>
        /// <returns>Returns true if the process is started successfully or if it is already started,return false otherwise.</returns>
        public bool StartDipSwCenter()
        {
            return CheckAndStartProcess(dipSwCenterProcess, ref wasDipSwCenterStarted);
        }
        #endregion

        #region private methods
        /// <summary>
        /// There are three cases. If never started, start it. If started but exited, start it
        /// again. If still running, restore it and bring it to the front. Returns false only when
        /// Start throws, and then resets isStarted so the next call counts as a first start.
        /// </summary>
        private static bool CheckAndStartProcess(Process process, ref bool isStarted)
        {
            if (!isStarted)
            {
                try
                {
                    isStarted = true;
                    process.Start();
                }
                catch (Exception)
                {
                    // Building the string to show this exception requires the Win32 resource module and is
                    // too slow. Simply showing the failed process startup is sufficient.
                    isStarted = false;
                    return false;
                }
            }
            else
            {
                if (process.Id == 0 || process.HasExited)
                {
                    try
                    {
                        process.Start();
                    }
                    catch (Exception)
                    {
                        // Building the string to show this exception requires the Win32 resource module and is
                        // too slow. Simply showing the failed process startup is sufficient.
                        isStarted = false;
                        return false;
                    }
                }
                else
                {
                    // Bring wrapped process to front
                    process.WaitForInputIdle(5000);
                    process.Refresh();
                    IntPtr hWnd = process.MainWindowHandle;
                    // Without a main window, hWnd is IntPtr.Zero. The native calls then do nothing
                    // useful, their results are ignored, and true is still returned.
                    if (NativeMethods.IsIconic(hWnd))
                    {
                        NativeMethods.ShowWindow(hWnd, NativeMethods.SW_RESTORE);
                    }

                    NativeMethods.SetForegroundWindow(hWnd);
                }
            }

            return true;
        }
        #endregion

        #region Dispose
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposed is set in finally, so a second call does nothing even if a Dispose threw.
        /// Disposing a Process releases only its handle; the launched programs keep running.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!Disposed)
                {
                    if (disposing)
                    {
                        if (operatorClientProcess != null)
                        {
                            operatorClientProcess.Dispose();
                            operatorClientProcess = null;
                        }

                        if (configClientProcess != null)
                        {
                            configClientProcess.Dispose();
                            configClientProcess = null;
                        }

                        if (configWizardProcess != null)
                        {
                            configWizardProcess.Dispose();
                            configWizardProcess = null;
                        }

                        if (dipSwCenterProcess != null)
                        {
                            dipSwCenterProcess.Dispose();
                            dipSwCenterProcess = null;
                        }
                    }
                }
            }
            finally
            {
                Disposed = true;
            }
        }
        #endregion
    }
}
