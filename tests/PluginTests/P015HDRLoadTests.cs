using System.IO;
using PaintDotNet;
using PaintDotNet.IO;
using Xunit;

namespace PluginTests
{
    public class P015HDRLoadTests
    {
        [Fact]
        public void LoadReopensTheFileByTheNameInTheSiphonStream()
        {
            string path = Path.Combine(Path.GetTempPath(), "p015.arw");
            File.WriteAllBytes(path, new byte[] { 0x49, 0x49, 0x2A, 0x00 });
            FileType fileType = TestHost.Loader.FindFileType(path, false);
            Assert.Equal("HDR Load", fileType.Name);
            Assert.False(fileType.SupportsSaving);
            FileStream fs = File.OpenRead(path);
            // The name is read from the SiphonStream's private "stream" field and that stream is closed;
            // the decoding itself goes through WPF, which Mono does not have.
            Assert.Throws<FileNotFoundException>(() => fileType.Load(new SiphonStream(fs)));
            Assert.False(fs.CanRead);
        }
    }
}
