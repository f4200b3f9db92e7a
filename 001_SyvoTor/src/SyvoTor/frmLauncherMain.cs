using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using LogClient;
using LogClientInterface;
using LogClientInterface.Models;

using Updater;

namespace SyvoTor
{
    public partial class frmLauncherMain : global::System.Windows.Forms.Form
    {
        // Private Class members
        private List<String> commandLineArgs;
        private UpdateManager updateManager;

        private ILogClient logClient;

        // Class constructor  
        public frmLauncherMain()
        {           
            InitializeComponent();

            commandLineArgs = new List<String>(Environment.GetCommandLineArgs());

            InitializeLauncher();
        }

        private void InitializeLauncher()
        {
            updateManager = new UpdateManager();
            
            if (!global::System.IO.Directory.Exists(updateManager.InstallDirectory))
            {
                global::System.IO.Directory.CreateDirectory(updateManager.InstallDirectory);    
            }
            
            logClient = new FileLogClient(System.IO.Path.Combine(UpdateManager.GetExecutableDirectory(), "Raport.Launch.log"));

            // The update work runs off the UI thread so the form keeps painting; every UI change
            // from it must go through Invoke, so it starts once the form's window handle exists.
            Thread oThread = new Thread(RunLauncher)
            {
                Priority = ThreadPriority.Normal
            };
            Load += (sender, pEventArgs) => oThread.Start();
        }

        public bool CheckCanInstall()
        {
            if (updateManager.IsBetaApplication())
            {
                global::System.Windows.Forms.MessageBox.Show(
                    SyvoTor.Properties.Resources.GetTextThree(),
                    global::System.Windows.Forms.Application.ProductName,
                    global::System.Windows.Forms.MessageBoxButtons.OK,
                    global::System.Windows.Forms.MessageBoxIcon.Hand
                    );
                return false;
            }

            return true;
        }

        private void RunLauncher()
        {
            try
            {
                if (CheckForUpdates())
                {
                    if (CheckCanInstall())
                    {
                        // If the launcher was started with this argument and an update is still
                        // needed, it stops with an error instead of updating again, to avoid a
                        // relaunch loop.
                        if (commandLineArgs.Contains(ResourceStrings.GetString(150)))
                        {
                            Invoke(new CloseCallback(ShowRelaunchErrorAndClose));
                            return;
                        }

                        // The running application is stopped before installing so its files are not
                        // locked during replacement.
                        KillRunningProcess();

                        DownloadUpdateFiles();
                    }
                    else
                    {
                        Invoke(new CloseCallback(Close));
                    }
                }
                else
                {
                    LaunchApplication();        
                }
            }
            catch ( Exception e )
            {
                string pMessage = string.Format(
                    ResourceStrings.GetString(178),
                    e.Message,
                    e.StackTrace
                );

                this.Invoke(new MessageCallback(ShowErrorAndClose), new object[] { pMessage });
            }
        }

        private void ShowErrorAndClose(string pMessage)
        {          
            Console.Beep();

            logClient.WriteLog(LogState.Error, pMessage);

            global::System.Windows.Forms.MessageBox.Show(
                this,
                SyvoTor.Properties.Resources.GetTextTwo(),
                SyvoTor.Properties.Resources.GetTextOne(),
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand
            );

            Close();
        }

        private void ShowRelaunchErrorAndClose()
        {
            logClient.WriteLog(LogState.Error, SyvoTor.Properties.Resources.GetTextNine());

            global::System.Windows.Forms.MessageBox.Show(
                this,
                SyvoTor.Properties.Resources.GetTextNine(),
                SyvoTor.Properties.Resources.GetTextOne(),
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand
             );

            Close();
        }

        private void LaunchApplication()
        {
            logClient.WriteLog(string.Format(ResourceStrings.GetString(198), updateManager.ApplicationPath));

            UpdateProgress(0, 0, SyvoTor.Properties.Resources.GetTextSix());

            List<String> pArguments = new List<String>(commandLineArgs);

            // An extra argument is appended to the forwarded command line, which the check above
            // looks for.
            pArguments.Add(ResourceStrings.GetString(256));                       

            // The application started is ApplicationPath, the same file whose version is read
            // in CheckForUpdates.
            System.Diagnostics.Process.Start(new ProcessStartInfo()
            {
                FileName = updateManager.ApplicationPath,
                Arguments = String.Join(ResourceStrings.GetString(268), pArguments.ToArray())
            });  
                       
            this.Invoke(new CloseCallback(this.Close));
        }

        private bool CheckForUpdates()
        {
            logClient.WriteLog(ResourceStrings.GetString(274));

            UpdateProgress(0, 0, SyvoTor.Properties.Resources.GetTextEight());

            try
            {
                logClient.WriteLog(ResourceStrings.GetString(314));

                if (global::System.IO.File.Exists(updateManager.ApplicationPath))
                {
                    FileVersionInfo pVersionInfo = FileVersionInfo.GetVersionInfo(updateManager.ApplicationPath);
                    // The installed version is read from the executable's file version resource;
                    // when the file is missing CurrentVersion is left unset.
                    updateManager.CurrentVersion = new global::System.Version(pVersionInfo.FileVersion);

                    logClient.WriteLog(
                        String.Format(ResourceStrings.GetString(374), updateManager.ApplicationPath, updateManager.CurrentVersion)
                    );
                }
                else
                {
                    logClient.WriteLog(
                         String.Format(ResourceStrings.GetString(462), updateManager.ApplicationPath)
                    );
                }

                updateManager.LoadConfiguration();

                logClient.WriteLog(String.Format(ResourceStrings.GetString(536), updateManager.ConfigText));

                if (updateManager.NeedsFullUpdate())
                {
                    return true;
                }

                return updateManager.IsUpdateAvailable();
            }
            catch (global::System.Exception ex)
            {
                logClient.WriteLogExMsg(ex, ResourceStrings.GetString(632));
                return false;
            }
        }

        private void DownloadUpdateFiles()
        {
            logClient.WriteLog(ResourceStrings.GetString(698)); 

            UpdateProgress(0, 0, SyvoTor.Properties.Resources.GetTextFour());

            // Files left from an earlier run are tried first; if applying them fails they are
            // deleted and everything is downloaded again.
            if (AllFilesDownloaded())
            {
                logClient.WriteLog(
                    String.Format(ResourceStrings.GetString(748), updateManager.GetInstallerFilePath())
                );
                    
                if (ApplyUpdate())
                {
                    return;
                }

                logClient.WriteLog(ResourceStrings.GetString(824));
                DeleteDownloadedFiles();
            }

            logClient.WriteLog(ResourceStrings.GetString(884));

            foreach (KeyValuePair<String, UpdateManager.FileRecord> pFile in updateManager.ExpectedFiles)
            {
                // The returned tasks are not awaited; the launcher keeps running until the
                // completion handlers close it.
                StartDownload(pFile.Key);
            }
        }

        private bool AllFilesDownloaded()
        {
            foreach (KeyValuePair<String, UpdateManager.FileRecord> pFile in updateManager.ExpectedFiles)
            {
                // A file counts as present only by its name in the install directory; size and
                // content are left to VerifyFiles.
                if (!File.Exists(Path.Combine(updateManager.InstallDirectory,
                                    global::System.IO.Path.GetFileName(pFile.Key)
                                  )
                    )
                   )
                {
                    return false;
                 }
            }

            return true;
        }

        private void DeleteDownloadedFiles()
        {
            foreach (KeyValuePair<String, UpdateManager.FileRecord> pFile in updateManager.ExpectedFiles)
            {
                global::System.IO.File.Delete(
                    global::System.IO.Path.Combine(updateManager.InstallDirectory, global::System.IO.Path.GetFileName(pFile.Key))
                );
            }
        }

        private Task<string> StartDownload(string pUrl)
        {
            // The task only starts the asynchronous download and returns the URL at once; the file
            // is not complete when the task finishes, completion is handled by the
            // DownloadFileCompleted handler.
            return Task.Factory.StartNew(() => {

                WebClient pWebClient = new WebClient();
                pWebClient.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
                // The handler is bound to this URL, which is also the key into ExpectedFiles, so
                // the finished download can mark its own record.
                pWebClient.DownloadFileCompleted += CreateDownloadCompletedHandler(pUrl);

                Uri uri = new Uri(pUrl);

                // Define out file name
                string pOutPath = System.IO.Path.Combine(updateManager.InstallDirectory, global::System.IO.Path.GetFileName(pUrl) );
                            
                pWebClient.DownloadFileAsync(uri, pOutPath);

                return pUrl;

            });
        }

        private global::System.ComponentModel.AsyncCompletedEventHandler CreateDownloadCompletedHandler(String pUrl)
        {

            return (sender, pEventArgs) =>
            {

                try
                {
                    // A failed download is rethrown so it reaches the catch below and is shown to
                    // the user on the UI thread.
                    if (pEventArgs.Error != null)
                    {
                        throw pEventArgs.Error;
                    }

                    // The download marks its record as done; AllFilesCompleted checks every
                    // record, so whichever download finishes last applies the update. Completion
                    // handlers run on WebClient threads, so both happen under one lock and only
                    // that last one sees every record done.
                    bool pAllCompleted;
                    lock (updateManager.ExpectedFiles)
                    {
                        updateManager.ExpectedFiles[pUrl].SetIsDownloaded(true);
                        pAllCompleted = AllFilesCompleted();
                    }

                    if (pAllCompleted)
                    {
                        logClient.WriteLog("[DEBUG_VALSABEX] - [SUCESSO] - Download efetuado com Sucesso ! >>> Função: [Download_completed]");

                        if (!ApplyUpdate())
                        {
                            LaunchApplication();
                        }
                    }
                }
                catch (Exception err)
                {
                    string pMessage = String.Format(
                         ResourceStrings.GetString(178),
                         err.Message,
                         err.StackTrace
                    );

                    this.Invoke(new MessageCallback(ShowErrorAndClose), new object[] { pMessage });
                }
            };
        }

        private bool AllFilesCompleted()
        {
            foreach (KeyValuePair<String, UpdateManager.FileRecord> pFile in updateManager.ExpectedFiles)
            {
                if (!pFile.Value.GetIsDownloaded())
                {
                    return false;
                }
            }

            return true;
        }

        private bool ApplyUpdate()
        {
            bool b_result = false;
         
            if (updateManager.VerifyFiles())
            {                        
                logClient.WriteLog("[DEBUG_VALSABEX] - [INFO]:\"Encontrada uma nova versão online do sistema !\" >>> Função: [Xi2hkcRpE]");
                UpdateProgress(0, 0, SyvoTor.Properties.Resources.GetTextFive());

                // Install hands over to the installer, which closes the launcher; Update replaces
                // files in place and then starts the application.
                if (updateManager.State == UpdateManager.UpdateState.Install)
                {
                    logClient.WriteLog("[DEBUG_VALSABEX] - [INFO]:\"Lançando o gerenciador de instalação !\" >>> Função: [Xi2hkcRpE]");

                    RunInstaller();
                }
                else if (updateManager.State == UpdateManager.UpdateState.Update)
                {
                    logClient.WriteLog("[DEBUG_VALSABEX] - [INFO]:\"Aguarde...Iniciando o download dos arquivos para atualização !\" >>> Função: [Xi2hkcRpE]");
                    ReplaceInstalledFiles();
                }

                // True is returned once files verified, even when State is neither Install nor
                // Update, so callers skip launching the application themselves.
                b_result = true;

                logClient.WriteLog(ResourceStrings.GetString(1138));

                if (updateManager.State == UpdateManager.UpdateState.Update)
                {
                    LaunchApplication();
                }
            }
            else
            {
                logClient.WriteLog("[DEBUG_VALSABEX] - [INFO]: \"Versão do sistema atualizada !\" >>> Função: [Xi2hkcRpE] ");
            }
            
            return b_result;
        }

        private void RunInstaller()
        {
            Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = updateManager.GetInstallerFilePath(),
                Arguments = String.Format(ResourceStrings.GetString(1222), DateTime.Now)
            });

            this.Invoke(new CloseCallback(Close));
        }

        private void ReplaceInstalledFiles()
        {
            foreach (KeyValuePair<String, UpdateManager.FileRecord> pFile in updateManager.ExpectedFiles)
            {
                string pSource, pTarget;

                pTarget = global::System.IO.Path.Combine(Application.StartupPath,
                            global::System.IO.Path.GetFileName(pFile.Key)
                        );

                pSource = global::System.IO.Path.Combine(updateManager.InstallDirectory,
                        global::System.IO.Path.GetFileName(pFile.Key)
                    );

                // Files move from the download folder into the application folder, with up to 5
                // attempts per file.
                ReplaceFile(pSource, pTarget, 5);
            }
        }

        private void ReplaceFile(string pSource, string pTarget, int pAttempts)
        {
            string pBackupPath = string.Empty;
            bool b_targetExists = false;

            do
            {
                // Each attempt starts with the backup path equal to the target, so the rollback
                // only moves something back when a file was actually renamed aside in this
                // attempt.
                pBackupPath = pTarget;

                b_targetExists = File.Exists(pTarget);

                try
                {
                    if (b_targetExists)
                    {
                        // The existing file is renamed to "<target>_exp" before the new one moves
                        // in, so a failed move can be rolled back by renaming it back.
                        pBackupPath = String.Format("{0}_exp", pTarget);

                        File.Move(pTarget, pBackupPath);
                    }

                    // File.Move throws if the destination still exists, which is why the old file
                    // has to be moved aside first.
                    File.Move(pSource, pTarget);

                    if (b_targetExists)
                    {
                        File.Delete(pBackupPath);
                    }

                    // Setting the remaining attempts to zero ends the loop after the first
                    // success.
                    pAttempts = 0;                  
                    
                }
                catch (Exception)
                {
                    /* Rollback this operation */                

                    try
                    {
                        if (b_targetExists)
                        {
                           File.Move(pBackupPath, pTarget);
                         }
                    }
                    catch (Exception) { }

                    // Each failure uses up one attempt; with 5 attempts and 2000 ms sleeps a
                    // locked file is retried for about 10 seconds before the failure is logged and
                    // thrown, so the update is shown as failed and the application not started.
                    pAttempts--;
                    
                    if (pAttempts == 0)
                    {
                        logClient.WriteLog(
                            String.Format("[DEBUG_VALSABEX] - [ERRO]:Falha \"{0}\" ao atualizar componente >>> Função: [XpCLxDiUlA]", pSource)
                        );
                        throw;
                    }
                   
                    // The pause gives a process that still holds the file time to release it
                    // before the next attempt.
                    Thread.Sleep(2000);
                }

            } while (pAttempts > 0);
        }

        private void OnDownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs pEventArgs)
        {
            // BytesReceived is multiplied by 100 before dividing so the integer division keeps
            // whole percents, e.g. 512 of 2048 bytes gives 51200 / 2048 = 25. When
            // TotalBytesToReceive is unknown the WebClient reports -1, so the percentage is then
            // left at zero.
            int pPercentage = pEventArgs.TotalBytesToReceive > 0 ? (int)((pEventArgs.BytesReceived * 100) / pEventArgs.TotalBytesToReceive) : 0;
            // Invoke the class to show the current progress
            UpdateProgress(pPercentage, 100, String.Format(SyvoTor.Properties.Resources.GetTextSeven(), pPercentage));
        }

        private void UpdateProgress(int fCurrentValue, int fMaxValue, string fDescription)
        {
            // Called from worker and download threads; the call is marshalled to the UI thread
            // before touching controls.
            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressCallback(UpdateProgress), new object[] { fCurrentValue, fMaxValue, fDescription });
                return;
            }

            lblCurrentProcess.Text = fDescription;

            // A maximum of zero or less selects marquee style for steps without a measurable
            // progress.
            if (fMaxValue > 0)
            {
                pBarProgress.Style = ProgressBarStyle.Continuous;
                pBarProgress.Maximum = fMaxValue;                
                pBarProgress.Value = fCurrentValue;
            }
            else
            {
                pBarProgress.Style = ProgressBarStyle.Marquee;
                pBarProgress.Maximum = 100;
                pBarProgress.Value = 0;
                pBarProgress.MarqueeAnimationSpeed = 30;
            }
        }

        private static void KillRunningProcess()
        {
            try
            {
                // Only the first process with this name is killed; errors are ignored so a failure
                // here never blocks the update.
                Process pProc = FindRunningProcess();
                if (pProc != null)
                {
                    pProc.Kill();
                }
            }
            catch (Exception){}
        }

        private static Process FindRunningProcess() {
            
            Process[] pProc;

            try
            {
                pProc = Process.GetProcessesByName("RaportProcess");
            }
            catch (Exception)
            {
                return null;
            }

            if (pProc.Length > 0)
            {
                return pProc[0];
            }

            return null;
        }

        private delegate void CloseCallback();

        private delegate void MessageCallback(String pValue);

        private delegate void ProgressCallback(int pCurrent, int pMax, String pText);
    }
}
