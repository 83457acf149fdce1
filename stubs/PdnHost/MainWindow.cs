// Stand-in for the host program's main window: a plain form named "MainForm", open while a job runs,
// so that parts which show their dialogs over the host's window (found by that name) find it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PdnHost
{
    public static class MainWindow
    {
        /// <summary>Runs the job on this thread with the main window open (shown); without a
        /// screen (no DISPLAY) the host has no window and the job runs alone.</summary>
        public static T Run<T>(Func<T> job)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && Environment.GetEnvironmentVariable("DISPLAY") == null) return job();
            using (Form main = new Form { Name = "MainForm", Text = "PdnHost", StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(640, 480) })
            {
                main.Show();
                // Its first paint is pumped before the job takes the thread.
                Application.DoEvents();
                return job();
            }
        }
    }
}
