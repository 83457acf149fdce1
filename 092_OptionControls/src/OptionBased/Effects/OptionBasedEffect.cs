using System;
using System.Drawing;
using System.Reflection;
using ControlExtensions;
using OptionControls;
using PaintDotNet;
using PaintDotNet.Effects;

namespace OptionBased.Effects
{
    /// <summary>
    /// Base of an effect whose settings are option controls. The effect's texts come from its
    /// OptionContext (the .dlc beside its DLL): the menu name under the class name, the submenu
    /// under "&lt;class&gt;.SubmenuName" ("SubmenuNames.X" names a host submenu), the dialog title
    /// under "&lt;class&gt;.Title" and the option labels under "&lt;option&gt;.Label" and the like.
    /// Its dialog is an OptionBasedDialog with the controls OnSetupOptions builds; the token holds
    /// their values.
    /// </summary>
    public abstract class OptionBasedEffect : Effect<OptionBasedEffectConfigToken>
    {
        private OptionControlList _options;

        /// <summary>
        /// The context, and with it the texts, are shared by all instances of one effect class.
        /// </summary>
        protected OptionBasedEffect(Type type, Image image, EffectFlags flags)
            : this(OptionContext.GetContext(type), image, flags)
        {
        }

        private OptionBasedEffect(OptionContext context, Image image, EffectFlags flags)
            : base(context.MapKeyToText(context.Id), image, ContextSubmenuName(context), flags)
        {
            Context = context;
        }

        public OptionContext Context { get; private set; }

        public Assembly Assembly
        {
            get { return GetType().Assembly; }
        }

        /// <summary>
        /// A value of the form "SubmenuNames.X" is the host's submenu X; any other text is the
        /// submenu's name; none puts the effect at the top of the menu.
        /// </summary>
        private static string ContextSubmenuName(OptionContext context)
        {
            string name = context.MapKeyToText(context.Id + ".SubmenuName", null);
            if (string.IsNullOrEmpty(name))
                return null;

            Type t = typeof(SubmenuNames);
            if (name.StartsWith(t.Name + "."))
            {
                PropertyInfo pi = t.GetProperty(name.Substring(t.Name.Length + 1), BindingFlags.Public | BindingFlags.Static);
                if (pi != null)
                    return (string)pi.GetValue(null, null);
            }
            return name;
        }

        #region Hooks

        /// <summary>
        /// Builds the option controls, for the dialog and for the default settings.
        /// </summary>
        protected internal abstract OptionControlList OnSetupOptions(OptionContext optContext);

        /// <summary>
        /// Called when the dialog's options are built: attach handlers, set rules. Option(id)
        /// finds the controls.
        /// </summary>
        protected internal virtual void OnAdaptOptions()
        {
        }

        protected internal virtual ConfigurationOfUI OnCustomizeUI()
        {
            return new ConfigurationOfUI();
        }

        protected internal virtual ConfigurationOfDialog OnCustomizeDialog()
        {
            return new ConfigurationOfDialog();
        }

        #endregion

        /// <summary>
        /// The option control of that id among the options last built by OnSetupOptions.
        /// </summary>
        protected OptionControl Option(Enum optId)
        {
            if (_options == null)
            {
                throw new Exception("OptionControlList is not set at this time!");
            }
            return _options.Find(optId);
        }

        internal OptionControlList Options
        {
            get { return _options; }
        }

        /// <summary>
        /// The library's own texts (commands, color names ...) come from the .dlc beside this
        /// DLL; the look is the effect's.
        /// </summary>
        internal void InitUi()
        {
            Assembly library = typeof(OptionBasedEffect).Assembly;
            ControlContext context = ControlContext.GetContext(library.GetName().Name, library, null);
            // The texts are read before Ui gets the context: reading them asks Ui for its own
            // context's texts first, which would be this one again.
            context.MapKeyToText("library");
            Ui.Init(null, context);
            Ui.propertyBasedLook = OnCustomizeUI().PropertyBasedLook;
        }

        /// <summary>
        /// Builds the options and checks that no id stands twice.
        /// </summary>
        internal OptionControlList SetupOptions(OptionContext optContext)
        {
            _options = OnSetupOptions(optContext) ?? new OptionControlList();
            _options.Validate();
            return _options;
        }

        /// <summary>
        /// A token with every option at its default.
        /// </summary>
        internal OptionBasedEffectConfigToken CreateDefaultToken()
        {
            InitUi();
            OptionControlList options = SetupOptions(Context);
            OptionDictionary items = new OptionDictionary();
            foreach (OptionControl option in options)
            {
                option.OptionDefaultToValues(items);
            }
            return new OptionBasedEffectConfigToken(options, items);
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new OptionBasedEffectConfigDialog(this);
        }
    }
}
