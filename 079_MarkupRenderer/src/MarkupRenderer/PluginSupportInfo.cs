/*
 * Supplies the descriptive details Paint.NET reads for this plug-in, which EffectPlugin names
 * through its PluginSupportInfo attribute.
 */
using PaintDotNet;
using System;
using MarkupRenderer;

namespace MarkupRenderer
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return "Alex Carter (aka SampleUser)";
			}
		}

		public string Copyright
		{
			get
			{
				return "© 2016 Alex Carter";
			}
		}

		public string DisplayName
		{
			get
			{
				return "Alex Carter's Markup Renderer";
			}
		}

		public Version Version
		{
			get
			{
				// Read from the assembly holding this type, so the version follows the build's
				// assembly version.
				return GetType().Assembly.GetName().Version;
			}
		}

		public Uri WebsiteUri
		{
			get
			{
				return new Uri("http://www.getpaint.net/redirect/plugins.html");
			}
		}
	}
}
