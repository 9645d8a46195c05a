/*
 * Starts the Windows Forms application. It records the startup folder in History.AppPath, sends
 * unhandled UI-thread exceptions to an exception dialog, stores the assembly version and runs the
 * main form until it closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Text;


namespace SylaTra
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            History.AppPath = Application.StartupPath + "\\";

            //catch exception
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            // This must run before any window is created, so it comes ahead of constructing
            // frmMain.
            Application.SetCompatibleTextRenderingDefault(false);

            //load program version
            ProgramVersion.DbftomorrovVersion = new ProgramVersion(Assembly.GetExecutingAssembly().GetName().Version);

            Application.Run(new frmMain());
        }

        internal static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            frmException frm = new frmException(e.Exception);
            // Any result other than Abort lets the application keep running after the exception.
            if (frm.Start() == DialogResult.Abort)
                Application.Exit();
        }
    }
}
