using System;
using System.Globalization;
using System.Reflection;

namespace JuliaPlusEffect
{
  public class PluginSupportInfo : PaintDotNet.IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        return "MelraRio";
      }
    }

    public string Copyright
    {
      get
      {
        // Indexes the first match, so the assembly must carry an AssemblyCopyrightAttribute; with
        // none, the empty array makes indexing throw. DisplayName has the same need for
        // AssemblyProductAttribute.
        return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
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
        return new Uri("https://plugins.example/julia-plus");
      }
    }

    public string plugin_browser_Keywords
    {
      get
      {
        // Keywords are returned as one string with entries separated by '|'.
        String CICC = CultureInfo.CurrentUICulture.Name;

        if (CICC == "fr")
          return "julia|fractale|texture|générateur|couleur";

        return "julia|fractal|texture|generator|colorful";
      }
    }

    public string plugin_browser_Description
    {
      get
      {
        String CICC = CultureInfo.CurrentUICulture.Name;

        if (CICC == "fr")
          return "Le modèle de fractal de Julia avec plus de paramètres.";

        return "Fractal Julia with parameters to travel in.";
      }
    }
  }
}
