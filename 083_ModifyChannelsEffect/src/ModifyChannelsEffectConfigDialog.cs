/*
 * Edits the token's ordered list of channel modifications as a column of
 * ChannelModificationControl rows in the flow panel. m_ModificationControls mirrors the panel's
 * child order, and each handler keeps both in step while setting move-up, move-down and remove
 * permissions on the rows at the ends. InitDialogFromToken rebuilds the rows. Add, remove and move
 * requests from a row edit the lists in place, then renumber tab order and push the list back into
 * the token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.SystemLayer;

namespace ModifyChannelsEffect
{
    public partial class ModifyChannelsEffectConfigDialog
        : ModifyChannelsEffectConfigDialogBase
    {
        /// <summary>
        /// Rows in display order; an index here must match the panel's child index, because
        /// handlers find a row here and reuse that index with SetChildIndex.
        /// </summary>
        private readonly IList<ChannelModificationControl> m_ModificationControls;

        public ModifyChannelsEffectConfigDialog()
        {
            InitializeComponent();
            m_ModificationControls = new List<ChannelModificationControl>();
            // Glass is requested only before Windows 10; the sizable border lets the user stretch
            // the form between the designer's minimum and maximum sizes.
            IsGlassDesired = !OS.IsWin10OrLater;
            ResizeRedraw = true;
            DoubleBuffered = true;
            AutoHandleGlassRelatedOptimizations = true;
            UseAppThemeBackColor = true;
            FormBorderStyle = FormBorderStyle.Sizable;
        }

        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            const string helpUrl = "http://forums.getpaint.net/index.php?/topic/110805-modify-channels";
            // Opens the plugin's forum topic through the host's shell service, passing no owner
            // window.
            Services.GetService<IShellService>().LaunchUrl(null, helpUrl);
        }

        protected override ModifyChannelsEffectConfigToken CreateInitialToken()
        {
            // A fresh token holds one Red identity modification, so the dialog starts with one
            // row.
            return new ModifyChannelsEffectConfigToken();
        }

        protected override void InitDialogFromToken(ModifyChannelsEffectConfigToken effectTokenCopy)
        {
            // Clearing first detaches the old rows and their handlers, so reloading a token
            // replaces the rows instead of appending to them.
            Clear();
            IReadOnlyList<ChannelModification> mods = effectTokenCopy.Modifications;
            for (int i = 0, n = mods.Count; i < n; ++i)
            {
                var mod = mods[i];
                var control = new ChannelModificationControl(mod);
                control.RequestAdd += OnRequestAdd;
                control.RequestRemoval += OnRequestRemoval;
                control.RequestMoveUp += OnRequestMoveUp;
                control.RequestMoveDown += OnRequestMoveDown;
                control.ValueUpdated += OnValueUpdated;
                // Every row starts at TabIndex 0; UpdateTabIndex sets the real order only after an
                // add, removal or move.
                control.TabIndex = 0;
                flp_Modifications.Controls.Add(control);
                m_ModificationControls.Add(control);
            }
            // Reads index 0, so a token with no modifications makes this throw.
            UpdateControlBehavior();
        }

        private void Clear()
        {
            flp_Modifications.Controls.Clear();
            // Unsubscribing keeps discarded rows from calling back into this dialog.
            foreach (var control in m_ModificationControls)
            {
                control.RequestAdd -= OnRequestAdd;
                control.RequestRemoval -= OnRequestRemoval;
                control.RequestMoveUp -= OnRequestMoveUp;
                control.RequestMoveDown -= OnRequestMoveDown;
                control.ValueUpdated -= OnValueUpdated;
            }
            m_ModificationControls.Clear();
        }

        private void OnRequestAdd(ChannelModificationControl sender)
        {
            // Slot just after the sender, where the new row goes. Example: three rows with the
            // sender at index 2 give 3, which equals the count, so the row is appended.
            int senderIndex = m_ModificationControls.IndexOf(sender) + 1;
            int controlCount = m_ModificationControls.Count;

            // The new row is an identity modification on the sender's target channel, so it
            // changes nothing until edited.
            var newControl = new ChannelModificationControl(ChannelModification.GetIdentity(sender.Modification.TargetChannel));
            newControl.RequestAdd += OnRequestAdd;
            newControl.RequestRemoval += OnRequestRemoval;
            newControl.RequestMoveUp += OnRequestMoveUp;
            newControl.RequestMoveDown += OnRequestMoveDown;
            newControl.ValueUpdated += OnValueUpdated;

            // The sender now has a row after it and there are at least two rows, so it may move
            // down and be removed.
            sender.CanMoveDown = true;
            sender.CanBeRemoved = true;

            if (senderIndex == controlCount)
            {
                newControl.CanMoveDown = false;
                m_ModificationControls.Add(newControl);
                flp_Modifications.Controls.Add(newControl);
            }
            else
            {
                m_ModificationControls.Insert(senderIndex, newControl);
                flp_Modifications.Controls.Add(newControl);
                // Controls.Add places the row last; SetChildIndex moves it to senderIndex so the
                // panel order matches the list.
                flp_Modifications.Controls.SetChildIndex(newControl, senderIndex);
            }
            UpdateTabIndex();
        }

        private void OnRequestRemoval(ChannelModificationControl sender)
        {
            sender.RequestAdd -= OnRequestAdd;
            sender.RequestRemoval -= OnRequestRemoval;
            sender.RequestMoveUp -= OnRequestMoveUp;
            sender.RequestMoveDown -= OnRequestMoveDown;
            sender.ValueUpdated -= OnValueUpdated;

            m_ModificationControls.Remove(sender);
            flp_Modifications.Controls.Remove(sender);
            // Re-marks the new first and last rows; a single remaining row becomes unmovable and
            // unremovable.
            UpdateControlBehavior();
            UpdateTabIndex();
        }

        private void OnRequestMoveUp(ChannelModificationControl sender)
        {
            int senderIndex = m_ModificationControls.IndexOf(sender);
            int prevIndex = senderIndex - 1;
            int lastIndex = m_ModificationControls.Count - 1;
            // The sender moves into slot 0, so the old first row gains move-up and the sender
            // loses it.
            if (prevIndex == 0)
            {
                m_ModificationControls[0].CanMoveUp = true;
                sender.CanMoveUp = false;
            }
            // The sender leaves the last slot. Example: rows A, B, C with C moving up give A, C,
            // B, where B can no longer move down and C can.
            if (senderIndex == lastIndex)
            {
                m_ModificationControls[prevIndex].CanMoveDown = false;
                sender.CanMoveDown = true;
            }

            // Swap with m_ModificationControls so we don't have to call UpdateControlBehavior.
            m_ModificationControls[senderIndex] = m_ModificationControls[prevIndex];
            m_ModificationControls[prevIndex] = sender;
            flp_Modifications.Controls.SetChildIndex(sender, prevIndex);
            UpdateTabIndex();
        }

        private void OnRequestMoveDown(ChannelModificationControl sender)
        {
            int senderIndex = m_ModificationControls.IndexOf(sender);
            int nextIndex = senderIndex + 1;
            int lastIndex = m_ModificationControls.Count - 1;
            // The sender moves into the last slot, so the current last row may now move down and
            // the sender may not.
            if (nextIndex == lastIndex)
            {
                m_ModificationControls[lastIndex].CanMoveDown = true;
                sender.CanMoveDown = false;
            }
            // The sender leaves slot 0, so the row below it becomes first and loses move-up.
            if (senderIndex == 0)
            {
                m_ModificationControls[nextIndex].CanMoveUp = false;
                sender.CanMoveUp = true;
            }

            // Swap with m_ModificationControls so we don't have to call UpdateControlBehavior.
            m_ModificationControls[senderIndex] = m_ModificationControls[nextIndex];
            m_ModificationControls[nextIndex] = sender;
            flp_Modifications.Controls.SetChildIndex(sender, nextIndex);
            UpdateTabIndex();
        }

        private void OnValueUpdated()
        {
            // Any edit inside a row reaches the token immediately.
            FinishTokenUpdate();
        }

        private void UpdateControlBehavior()
        {
            // Only sets flags on the end rows; middle rows keep the flags given by the add and
            // move handlers.
            int n = m_ModificationControls.Count;
            var first = m_ModificationControls[0];
            first.CanMoveUp = false;
            if (n == 1)
            {
                first.CanMoveDown = false;
                first.CanBeRemoved = false;
                return;
            }
            m_ModificationControls[n - 1].CanMoveDown = false;
        }

        private void UpdateTabIndex()
        {
            foreach (var control in m_ModificationControls)
            {
                control.TabIndex = flp_Modifications.Controls.GetChildIndex(control);
            }
            // The base dialog's FinishTokenUpdate loads the rows into the token through
            // LoadIntoTokenFromDialog, so every add, removal and move reaches the effect.
            FinishTokenUpdate();
        }

        protected override void LoadIntoTokenFromDialog(ModifyChannelsEffectConfigToken writeValuesHere)
        {
            // Row order becomes the order in which rendering applies the modifications.
            writeValuesHere.SetModifications(m_ModificationControls.Select(c => c.Modification).ToList());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
