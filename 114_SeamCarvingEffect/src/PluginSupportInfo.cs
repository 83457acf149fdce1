/*
 * Supplies the host with the plugin's credit details by reading assembly-level attributes from the
 * assembly that contains this type. It also supplies that assembly's version and a fixed website
 * address. Each text property takes the first attribute of its kind and throws if the attribute is
 * absent.
 */
using System;
using System.Reflection;
using PaintDotNet;

namespace SeamCarvingEffect
{
  public class PluginSupportInfo : IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        return ((AssemblyCopyrightAttribute)GetType().Assembly
          .GetCustomAttributes (typeof (AssemblyCopyrightAttribute), false)[0]).Copyright;
      }
    }

    public string Copyright
    {
      get
      {
        return ((AssemblyDescriptionAttribute)GetType().Assembly
          .GetCustomAttributes (typeof (AssemblyDescriptionAttribute), false)[0]).Description;
      }
    }

    public string DisplayName
    {
      get
      {
        return ((AssemblyProductAttribute)GetType().Assembly
          .GetCustomAttributes (typeof (AssemblyProductAttribute), false)[0]).Product;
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
        return new Uri ("http://pdnplugins.example/pdn");
      }
    }
  }
}
