/*
 * Starts a Windows Forms program by decrypting a data file into an assembly, loading it, creating
 * its main form by reflection and running it. Main sets the version path, configures rendering,
 * hooks both global exception handlers, then stops early if the machine id is empty. If the form
 * cannot be created, the stored unlock key is cleared and saved before returning. Both handlers go
 * through HandleException, which shows and logs the error.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ApplicationSettings;
using Logging;

namespace Starter
{
    static class Program
    {
        public const string APPLICATION_TITLE = "Network Ping";
        private const int UID_LENGTH = 32;

        [STAThread]
        static void Main()
        {
            // Assigned first, before any logging or handler below can run.
            Common.ApplicationVersionPath = AppSettings.AppDataFolder;

            Application.EnableVisualStyles();
            // Must run before any window is created, or WinForms throws.
            Application.SetCompatibleTextRenderingDefault(false);

            // Add the event handler for handling UI thread exceptions to the event.
            Application.ThreadException += Application_ThreadException;

            // Add the event handler for handling non-UI thread exceptions to the event. 
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // An empty machine id ends startup before any decryption is attempted.
            if (RegCore.RegHelper.PCID.Length == 0)
            {
                string mess = "Unable to get unique id";
                Logger.WriteString(mess);
                MessageBox.Show(mess, APPLICATION_TITLE);
                return;
            }

            // Exceptions from decrypting or loading are not caught here, so they reach the
            // unhandled-exception handler.
            asm = GetAssembly("1GGJT-T41GY-Y14X7-7RYTH-YJXB7-UJLYEUL");

            object form;

            try
            {
                Type mainForm = asm.GetType("NetworkPing.View.MainForm");
                object[] args = new object[] { };
                // A null member name with CreateInstance calls the constructor matching args, here
                // the parameterless one; a null type from GetType throws inside this try.
                form = mainForm.InvokeMember(
                           null
                         , BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.CreateInstance
                         , null
                         , null
                         , args
                    );

            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "");
                // Clearing and saving the unlock key persists an empty value for later starts.
                RegInfo.RegInfoSettings.Instance.UnlockKey = "";
                RegInfo.RegInfoSettings.Instance.Save();

                MessageBox.Show(ex.Message);
                return;
            }

            Application.Run((Form)form);
        }

        private static Assembly GetAssembly(string key)
        {
            const string FILE_PATH = "npen.dat";
            Elbenor.Crypto crypto = new Elbenor.Crypto(key);
            // The relative path resolves against the current working directory.
            byte[] buf = crypto.GetMemoryStream(FILE_PATH, Elbenor.CryptoAction.Decrypt);
            return AppDomain.CurrentDomain.Load(buf);

        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleException((Exception)e.ExceptionObject, e.IsTerminating);
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            HandleException(e.Exception);
        }

        private static void HandleException(Exception ex)
        {
            // Shown before logging so the user is told even if logging throws, which then shows a
            // second box.
            MessageBox.Show(string.Format("Error occured in application: {0}; For detailed information please refer to log file", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            try
            {
                Logger.WriteException(ex, "");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void HandleException(Exception ex, bool isTerminating)
        {
            HandleException(ex);
            // Exits only when the runtime reports the exception as terminating.
            if (isTerminating)
                Application.Exit();

        }

        private static Assembly asm = null;
    }

}
