/*
 * Registers a configurable Paint.NET effect whose name, embedded icon and submenu label come from
 * the static properties below, and whose settings are edited in the EffectPluginConfigDialog
 * returned by CreateConfigDialog.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;

namespace Stickman
{
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class EffectPlugin
        : PaintDotNet.Effects.Effect
    {
        #region Required Paint.NET effect identification details
        public static string StaticName
        {
            get { return "StickMan"; }
        }

        public static Image StaticIcon
        {
            // Loads the icon from an embedded resource looked up relative to EffectPlugin's
            // namespace, so the image must be built into the assembly as an embedded resource.
            get { return new Bitmap(typeof(EffectPlugin), "StickManIcon.png"); }
        }

        public static string StaticSubMenuName
        {
            get { return "Утилиты"; }
        }
        #endregion

        public EffectPlugin()
            : base(StaticName, StaticIcon, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        public override void Render(Rectangle[] rois, int startIndex, int length)
        {

        }
    }
}
