using PaintDotNet;
using System;
using System.Reflection;

namespace IxvoTix
{
  public class PluginSupportInfo : IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        return "Example Author";
      }
    }

    public string Copyright
    {
      get
      {
        // Requires the assembly to carry this attribute; if it is absent, indexing the empty array
        // throws.
        return ((AssemblyCopyrightAttribute) this.GetType().Assembly.GetCustomAttributes(typeof (AssemblyCopyrightAttribute), false)[0]).Copyright;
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
        return new Uri("http://www.sample-site.example");
      }
    }
  }
}
