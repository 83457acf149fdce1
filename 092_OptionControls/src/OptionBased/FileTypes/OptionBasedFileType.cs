/*
 * Base class for Paint.NET file types whose texts come from an OptionContext. The constructor
 * passes the text the context maps from its Id to the base as the file type name, keeps the
 * context in Context, and then sets up the library's shared UI texts. The save configuration is
 * fixed to a token with no settings and a widget built around this file type. Subclasses pass
 * their own Type, whose name and assembly select the context.
 */
using System;

namespace OptionBased.FileTypes
{
    public abstract class OptionBasedFileType
        : PaintDotNet.FileType<
            OptionBasedSaveConfigToken,
            OptionBasedSaveConfigWidget>
    {
        /// <summary>
        /// Sealed, so every subclass saves with the same token that carries no settings.
        /// </summary>
        protected sealed override OptionBasedSaveConfigToken OnCreateDefaultSaveConfigTokenT()
        {
            return new OptionBasedSaveConfigToken();
        }

        protected sealed override OptionBasedSaveConfigWidget OnCreateSaveConfigWidgetT()
        {
            return new OptionBasedSaveConfigWidget(this);
        }

        public OptionControls.OptionContext Context { get; private set; }

        /// <summary>
        /// Code outside this assembly can reach this constructor only through the Type-based
        /// constructor below.
        /// </summary>
        internal OptionBasedFileType(
            OptionControls.OptionContext context,
            PaintDotNet.FileTypeFlags flags, string[] extensions)
            : base(context.MapKeyToText(context.Id), flags, extensions)
        {
            this.Context = context;
            // Runs on every construction, and only after Context has been assigned.
            InitUi();
        }

        /// <summary>
        /// The library's own texts (commands, color names ...) come from the .dlc beside this
        /// DLL, as for the option-based effects, so the file type's option dialogs find them.
        /// </summary>
        private static void InitUi()
        {
            System.Reflection.Assembly library = typeof(OptionBasedFileType).Assembly;
            ControlExtensions.ControlContext context = ControlExtensions.ControlContext.GetContext(library.GetName().Name, library, null);
            context.MapKeyToText("library");
            ControlExtensions.Ui.Init(null, context);
        }

        /// <summary>
        /// The context is looked up by the type's short name in the type's own assembly.
        /// </summary>
        protected OptionBasedFileType(Type type,
            PaintDotNet.FileTypeFlags flags, string[] extensions)
            : this(OptionControls.OptionContext.GetContext(type.Name, type.Assembly), flags, extensions)
        {
        }
    }
}
