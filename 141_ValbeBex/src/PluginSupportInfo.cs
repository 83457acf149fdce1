using System;
using PaintDotNet;
using System.Reflection;

namespace ValbeBex
{
    public class PluginSupportInfo: IPluginSupportInfo
    {
        public string Author 
        {
        	get 
        	{
            	return "Sample Author & Other Author";
        	}
        }

        public string Copyright 
        {
        	get 
        	{
            	return ((AssemblyCopyrightAttribute) GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
        	} 
        }

        public string DisplayName 
        {
        	get 
        	{
            	// Likewise requires an AssemblyProduct attribute to be present.
            	return ((AssemblyProductAttribute) GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
        	}
        }

        public Version Version 
        {
        	get 
        	{
            	// Reported version follows the assembly version, so bump that to change it.
            	return GetType().Assembly.GetName().Version;
        	}
        }

        public Uri WebsiteUri 
        {
        	get 
        	{
            	return new Uri("http://www.plugin-author.example");
        	}
        }
    }
}
