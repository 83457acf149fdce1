// Stand-in for the host's shell service: the host opens a URL in the browser; here it is only reported on stderr.
using System;
using System.Windows.Forms;

namespace PaintDotNet.AppModel
{
    public interface IShellService
    {
        bool LaunchUrl(IWin32Window owner, string url);
    }

    public sealed class ShellService : IShellService
    {
        public bool LaunchUrl(IWin32Window owner, string url)
        {
            Console.Error.WriteLine("launch url: " + url);
            return true;
        }
    }
}
