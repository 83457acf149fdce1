using System;
using PaintDotNet;

namespace WelsaBex {
	public class PluginSupportInfo : IPluginSupportInfo {
		/// <summary>
		/// Indexing [0] throws when the assembly lacks the attribute. The next two properties do
		/// the same.
		/// </summary>
		public string Author { get { return ((System.Reflection.AssemblyCompanyAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false)[0]).Company; } }
		public string Copyright { get { return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; } }
		public string DisplayName { get { return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; } }
		public Version Version { get { return GetType().Assembly.GetName().Version; } }
		public Uri WebsiteUri { get { return new Uri("http://www.warpplugins.example"); } }
	}
}
