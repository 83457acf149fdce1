using System;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using ControlExtensions;

namespace Effects
{
    /// <summary>
    /// derive your effect class from this class
    /// </summary>
    public abstract class EffectWithContext : Effect
    {
        protected string HomeUrl
        {
            get
            {
                return (((AssemblyCompanyHomeAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyHomeAttribute), false)[0]).Url);
            }
        }

        protected Type ClassType;
        public ControlContext Context;

        /// <summary>
        /// The effect name is the translated class name, and the submenu comes from the context,
        /// resolved before the base constructor runs.
        /// </summary>
        internal EffectWithContext(Type classType, ControlContext context, Image image, EffectFlags flags)
            : base(context.MapKeyToText(classType.Name),
                image,
                ControlContextSubmenuName(context),
                flags)
        {
            ClassType = classType;
            Context = context;
        }

        internal EffectWithContext(Type classType, Image image, EffectFlags flags)
            : this(classType, ControlContext.GetContext(classType), image, flags)
        {
        }

        /// <summary>
        /// Returns null when no submenu is configured, which places the effect in no submenu.
        /// </summary>
        private static string ControlContextSubmenuName(ControlContext context)
        {
            /* context problem:
             * For translations, PDN must already be running at the moment of translation, 
             * but the submenu name has to be retrieved (translation done) before this.
             * 
             * Thus we cannot use translation here!
             */
            string key = context.MapKeyToText(context.Id + ".SubmenuName", null);
            if (string.IsNullOrEmpty(key)) return null;

            // else map to false original text
            Type submenuNames = typeof(PaintDotNet.Effects.SubmenuNames);

            // A key of the form "SubmenuNames.X" is replaced by the value of the host's built-in
            // SubmenuNames.X property, so the host's own menu text is used; any other text is
            // returned as it is.
            if (key.StartsWith(submenuNames.Name + "."))
            {
                foreach (System.Reflection.PropertyInfo pi in submenuNames.GetProperties())
                {
                    if (key == submenuNames.Name + "." + pi.Name)
                    {
                        return (string)pi.GetValue(submenuNames, null);
                    }
                }
            }
            return key;
        }
    }
}
