/*
 * Gives Paint.NET one RAWFileType instance as this plugin's only file type.
 */
using System.Runtime.CompilerServices;
using PaintDotNet;
using PaintDotNet.Data;

namespace RAWFile
{
    public sealed class RAWFileTypeFactory : IFileTypeFactory
    {
        public FileType[] GetFileTypeInstances()
        {
            return new[] { new RAWFileType() };
        }
    }
}
