using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;

namespace UtensilsPDN
{
    /// <summary>
    /// Process-wide settings read by every effect built on PropertyBasedEffectEZ. They must be
    /// assigned before each effect instance is constructed, because the base constructor reads
    /// them, and other effects built on this class assign them too.
    /// </summary>
    public class EffectInfo
    {
        public static string MenuName;
        public static string TitleBarName;
        public static string Submenu;
        public static string Uri;
        public static int HelpMenuHeight;
        public static object HelpMenuText;
        public static System.Drawing.Image Icon;
        public static bool HasUserInterface = true;
    }
    
    /// <summary>
    /// Base class for effects whose controls are declared once in ProcessControlValues. That method
    /// is run three times: to build properties, to lay out the dialog, and to read values before
    /// rendering.
    /// </summary>
    public abstract class PropertyBasedEffectEZ : PropertyBasedEffect
    {
        protected ProcessControls pc;

        protected abstract void ProcessControlValues();
        protected abstract void SetupRendering(Surface dst, Surface src);
        protected abstract void Render(Surface dst, Surface src, Rectangle rect);

        public static string StaticName
        { get { return UtensilsPDN.EffectInfo.MenuName; } }
        public static string SubmenuName
        { get { return UtensilsPDN.EffectInfo.Submenu; } }

        public static Image StaticIcon
        { get { return UtensilsPDN.EffectInfo.Icon; } }

        // The same settings as statics of the effect itself, the form other effects set them in.
        protected static string MenuName { get { return EffectInfo.MenuName; } set { EffectInfo.MenuName = value; } }
        protected static string TitleBarName { get { return EffectInfo.TitleBarName; } set { EffectInfo.TitleBarName = value; } }
        protected static string Submenu { get { return EffectInfo.Submenu; } set { EffectInfo.Submenu = value; } }
        protected static bool HasUserInterface { get { return EffectInfo.HasUserInterface; } set { EffectInfo.HasUserInterface = value; } }
        protected static string Uri { get { return EffectInfo.Uri; } set { EffectInfo.Uri = value; } }
        protected static int HelpMenuHeight { get { return EffectInfo.HelpMenuHeight; } set { EffectInfo.HelpMenuHeight = value; } }
        protected static object HelpMenuText { get { return EffectInfo.HelpMenuText; } set { EffectInfo.HelpMenuText = value; } }
        protected static Image Icon { get { return EffectInfo.Icon; } set { EffectInfo.Icon = value; } }

        /// <summary>
        /// The menu name, icon and submenu are taken from EffectInfo at construction time. Later
        /// changes to those fields do not affect an existing instance.
        /// </summary>
        public PropertyBasedEffectEZ() : base(StaticName, StaticIcon, SubmenuName, EffectInfo.HasUserInterface ? EffectFlags.Configurable : EffectFlags.None) { }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Renders each rectangle in rois[startIndex .. startIndex + length - 1]; with length 0
            // nothing is drawn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            { 
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // A fresh ProcessControls starts in Add mode. This pass must run before the others,
            // because they use the pc it creates.
            pc = new ProcessControls(this);
            ProcessControlValues();

            return pc.PropertyCollection;
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Reuses the pc from OnCreatePropertyCollection and switches it to Configure mode for
            // a second declaration pass.
            pc.EnableConfigureMode(props);
            ProcessControlValues();
            return pc.ControlInfo;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs winArgs)
        {
            // Reads the token's values into the effect's fields first. SetupRendering then runs
            // with the current settings, before the base implementation is called.
            pc.EnableGetMode(newToken);
            ProcessControlValues();
            SetupRendering(dstArgs.Surface, winArgs.Surface);

            base.OnSetRenderInfo(newToken, dstArgs, winArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change window title name (not effect title name)
            props[ControlInfoPropertyNames.WindowTitle].Value = EffectInfo.TitleBarName;
            
            // Add help button to effect UI
            HelpMenu.EnableMenuIndirectUI(props, EffectInfo.HelpMenuText);
            // Now call the base function to finish the rest of the calls on its own:
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// A function that triggers with the window's help button is clicked.
        /// </summary>
        /// <param name="owner">The parent window that the help menu will belong to in a form of an IWin32Window object.</param>
        protected void OnWindowHelpButtonClicked(System.Windows.Forms.IWin32Window owner, string helpContent)
        {
            // The helpContent argument is shown; the title, icon and height come from EffectInfo.
            HelpMenu help = new HelpMenu();
            help.ShowMenu(this, EffectInfo.TitleBarName, EffectInfo.Icon, helpContent, EffectInfo.HelpMenuHeight);
        }

        #region PluginSupportInfo declaration

        /// <summary>
        /// Nested so that each effect deriving from this class exposes plugin info through the
        /// shared attribute-based implementation.
        /// </summary>
        public class PluginSupportInfo : PluginSupportInfoEZ, IPluginSupportInfo
        { 
        }
        #endregion PluginSupportInfo declaration
    }
}
