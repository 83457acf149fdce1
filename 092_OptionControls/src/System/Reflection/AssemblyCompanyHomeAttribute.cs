/*
 * Assembly-level attribute holding one URL string; the parameterless constructor stores an empty
 * string.
 */
using System;

namespace System.Reflection {
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyCompanyHomeAttribute: Attribute {
        public string Url {
            get;
            private set;
        }
        public AssemblyCompanyHomeAttribute(): this(string.Empty) {
        }
        public AssemblyCompanyHomeAttribute(string url) {
            Url = url;
        }
    }
}
