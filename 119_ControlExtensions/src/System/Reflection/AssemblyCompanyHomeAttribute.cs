/*
 * Declares an assembly-level attribute carrying a home page Url, which is empty when built without
 * an argument; the effect classes read it by reflection.
 */
namespace System.Reflection
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
	public sealed class AssemblyCompanyHomeAttribute: Attribute
	{
        public string Url
        {
            get;
            private set;
        }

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
