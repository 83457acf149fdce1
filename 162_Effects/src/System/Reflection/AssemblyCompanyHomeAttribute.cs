using System;
using System.Reflection;

namespace System.Reflection
{
    /// <summary>
    /// Defines the URL of the home page of the plugin's author.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AssemblyCompanyHomeAttribute : Attribute
    {
        public string Url
        {
            get;
            private set;
        }

        /// <summary>
        /// Without a URL argument, Url is the empty string.
        /// </summary>
        public AssemblyCompanyHomeAttribute()
            : this(string.Empty)
        {
        }

        public AssemblyCompanyHomeAttribute(string url)
        {
            Url = url;
        }
    }
}
