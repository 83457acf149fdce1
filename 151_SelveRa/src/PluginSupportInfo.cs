namespace SelveRa
{
	using PaintDotNet;
	using System;
	using System.Reflection;

	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				// Indexing [0] requires the attribute to be present on the assembly; with none,
				// the array is empty and the lookup throws.
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string Copyright
		{
			get
			{
				return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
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
				return new Uri("http://www.keyframe-effects.example");
			}
		}
	}
}
