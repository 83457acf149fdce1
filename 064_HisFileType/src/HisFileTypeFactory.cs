/*
 * Hands Paint.NET the single HIS file type this plugin provides.
 */
using PaintDotNet;

namespace HisFileType
{
    public sealed class HisFileTypeFactory
        : IFileTypeFactory
    {
        public FileType[] GetFileTypeInstances()
        {
            return new FileType[] { new HisFileType() };
        }
    }
}
