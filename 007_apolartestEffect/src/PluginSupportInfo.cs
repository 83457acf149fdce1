#region UICode
using System;
using System.Reflection;
using PaintDotNet;

namespace a_polar_testEffect
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return "Fenletec";
			}
		}

		public string Copyright
		{
			get
			{
				// Needs an AssemblyCopyrightAttribute on the assembly, because the first element
				// of the returned array is taken without a check.
				return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
			}
		}

		public Version Version
		{
			get
			{
				return GetType().Assembly.GetName().Version;
			}
		}

		public Uri WebsiteUri
		{
			get
			{
				return new Uri("https://github.com/Briberen/Paint.net-Plugins");
			}
		}
	}
}
#endregion
