using System;
using System.Reflection;

namespace NebulousEffect
{
	public class PluginSupportInfo : PaintDotNet.IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return "TexCrafter";
			}
		}

		public string Copyright
		{
			get
			{
				// Takes the first AssemblyCopyrightAttribute; when there is none, the indexing
				// throws.
				return ((AssemblyCopyrightAttribute) this.GetType().Assembly.GetCustomAttributes(typeof (AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute) this.GetType().Assembly.GetCustomAttributes(typeof (AssemblyProductAttribute), false)[0]).Product;
			}
		}

		public Version Version
		{
			get
			{
				return this.GetType().Assembly.GetName().Version;
			}
		}

		public Uri WebsiteUri
		{
			get
			{
				return new Uri("http://forums.getpaint.net/index.php?showtopic=111774");
			}
		}
	}
}
