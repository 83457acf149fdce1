/*
 * Base class for effects whose menu name and submenu come from a ControlContext. The constructor
 * looks up the localized name under the class's type name and the submenu under
 * "<Id>.SubmenuName", then passes both to the effect base.
 */
using ControlExtensions;
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Reflection;

namespace Effects
{
	public abstract class EffectWithContext<TToken>: Effect<TToken>
		where TToken: EffectConfigToken
	{
        protected Type ClassType;
        public ControlContext Context;

        protected string HomeUrl
        {
            get
            {
                // Takes the first attribute found, so the assembly of the runtime type must carry
                // AssemblyCompanyHomeAttribute.
                return ((AssemblyCompanyHomeAttribute) GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false)[0]).Url;
            }
        }
        
        internal EffectWithContext(Type classType, ControlContext context, Image image, EffectFlags flags)
            :base(context.MapKeyToText(classType.Name), image, ControlContextSubmenuName(context), flags)
        {
            ClassType = classType;
            Context = context;
        }

        internal EffectWithContext(Type classType, Image image, EffectFlags flags)
            : this(classType, ControlContext.GetContext(classType), image, flags)
        {
        }

        private static string ControlContextSubmenuName(ControlContext context)
        {
            string name = context.MapKeyToText(context.Id + ".SubmenuName", null);
            if (string.IsNullOrEmpty(name))
                return null;

            Type t = typeof(SubmenuNames);
            // A value of the form SubmenuNames.<Property> resolves to that static property's
            // string. Any other non-empty text is used as the submenu name as it stands, and empty
            // text gives null.
            if (name.StartsWith(t.Name + "."))
            {
                foreach (PropertyInfo pi in t.GetProperties())
                {
                    if (name == t.Name + "." + pi.Name)
                        return (string) pi.GetValue(t, null);
                }
            }
            return name;
        }
    }
}
