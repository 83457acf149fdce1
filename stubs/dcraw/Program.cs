// Stand-in for the dcraw.exe a part carries inside it: runs the system's dcraw (found on PATH) with the same
// arguments; its output (the decoded image) and its messages pass straight through, and its exit code is returned.
using System.Diagnostics;
using System.Linq;

namespace DcrawStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dcraw", string.Join(" ", args.Select(Quote))) { UseShellExecute = false };
            using (Process dcraw = Process.Start(info))
            {
                dcraw.WaitForExit();
                return dcraw.ExitCode;
            }
        }

        private static string Quote(string arg) => "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
