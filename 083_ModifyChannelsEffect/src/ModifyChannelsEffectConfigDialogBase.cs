/*
 * Abstract dialog base tying the config dialog to the plugin and token types; the attribute lets a
 * designer instantiate it as a plain Form.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace ModifyChannelsEffect
{
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<ModifyChannelsEffectConfigDialogBase, Form>))]
    public abstract class ModifyChannelsEffectConfigDialogBase : EffectConfigDialog<ModifyChannelsEffectPlugin, ModifyChannelsEffectConfigToken>
    {
        protected ModifyChannelsEffectConfigDialogBase()
            : base()
        {
        }
    }
}
