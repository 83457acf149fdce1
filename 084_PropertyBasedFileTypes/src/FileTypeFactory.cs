/*
 * Registers the plugin's file types with the host: each call returns a new array holding one fresh
 * ImZipFileType instance.
 */
namespace PropertyBasedFileTypes
{
    using PaintDotNet;
    using PaintDotNet.IO;

    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public sealed class FileTypeFactory : IFileTypeFactory
    {
        public FileType[] GetFileTypeInstances()
        {
            return new FileType[] { 
                new ImZipFileType(), 
            };
        }
    }
}
