// Stand-in for the host's plug-in support information types.
using System;

namespace PaintDotNet
{
    public interface IPluginSupportInfo
    {
        string Author { get; }
        string Copyright { get; }
        string DisplayName { get; }
        Version Version { get; }
        Uri WebsiteUri { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class PluginSupportInfoAttribute : Attribute
    {
        public PluginSupportInfoAttribute(Type pluginSupportInfoProvider) { PluginSupportInfoProvider = pluginSupportInfoProvider; }
        public Type PluginSupportInfoProvider { get; }
        public string DisplayName { get; set; }
    }
}
