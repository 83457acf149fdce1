/*
 * Keeps a registry of application commands keyed by enum value, each with localized text, an image
 * and one or more keyboard shortcuts, and builds WinForms menu items from it. Define registers a
 * command and its primary key, and AddKey appends more keys. Both record each key in
 * CommandsKeysMap, so a keystroke can be resolved to its command. Menu builders tag every item
 * with the command id and route clicks through HandleClick to the Execute delegate. Drop-downs
 * call AdaptMenuItem on their children as they open, so the host can update item state. A command
 * must be defined before it gets extra keys or is put in a menu, since those methods index
 * Commands directly.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;

namespace ControlExtensions
{
    public class AppCommands
    {
        public class XKey
        {
            public Keys Keys;
            public Keys Modifiers;
            public char SpecialCh;
            public string ShortCutText
            {
                get
                {
                    // A special character takes precedence, because its label comes from
                    // DeviceKeyboard rather than KeysConverter; null means the entry has no
                    // shortcut to show.
                    if (SpecialCh != '\0')
                    {
                        return DeviceKeyboard.OemCharacterToDisplayString(Modifiers, SpecialCh);
                    }
                    else if (Keys != 0)
                    {
                        return new KeysConverter().ConvertToString(Keys);
                    }
                    return null;
                }
            }
            public XKey(Keys commandKeys, char commandCh)
            {
                // With a character, commandKeys holds only the modifiers to press with it, and the
                // key code is derived from that character.
                if (commandCh != '\0')
                {
                    Modifiers = commandKeys;
                    Keys = DeviceKeyboard.OemCharacterToKeys(Modifiers, commandCh);
                }
                else
                {
                    // Example: Keys.Control | Keys.S gives Modifiers = Keys.Control and Keys =
                    // Keys.Control | Keys.S, so Keys is the full combination that is later used as
                    // the map key.
                    Modifiers = commandKeys & Keys.Modifiers;
                    Keys = commandKeys;
                }
                SpecialCh = commandCh;
            }
        }
        /// <summary>
        /// The constructor always creates one key, so PrimaryKey (the first entry) exists even when
        /// that key is Keys.None.
        /// </summary>
        public class CommandInfos
        {
            public string Text;
            public Image Image;
            public XKey[] xkeys;
            public XKey PrimaryKey
            {
                get
                {
                    return xkeys[0];
                }
            }
            public void AddKey(XKey xkey)
            {
                // Array.Resize copies into a new array one element longer; the new key goes last
                // and never replaces the primary one.
                Array.Resize(ref xkeys, xkeys.Length + 1);
                xkeys[xkeys.Length - 1] = xkey;
            }
            public CommandInfos(string text, Image image, Keys commandKeys, char commandCh)
            {
                Text = text;
                Image = image;
                xkeys = new XKey[] { new XKey(commandKeys, commandCh) };
            }
        }
        private ControlContext Context;
        private Form Form;
        /// <summary>
        /// Commands maps each command id to its info; CommandsKeysMap maps each full key
        /// combination to the single command that owns it.
        /// </summary>
        public Dictionary<Enum, CommandInfos> Commands = new Dictionary<Enum, CommandInfos>();
        public Dictionary<Keys, Enum> CommandsKeysMap = new Dictionary<Keys, Enum>();
        public AppCommands(ControlContext context, Form form)
        {
            Context = context;
            Form = form;          // owner to MessageBox()
        }

        // AdaptMenuItemHandler is concerned about the CommandInfo to identify the MenuItem
        public delegate void AdaptMenuItemHandler(Enum commandId, ToolStripMenuItem tsmi);
        /// <summary>
        /// Called for each menu item of a drop-down as it opens; must be assigned before any
        /// drop-down created by CommandId_AddDropDown is shown.
        /// </summary>
        public AdaptMenuItemHandler AdaptMenuItem;

        public delegate void CommandExecuteHandler(Enum commandId, bool key = false);
        /// <summary>
        /// Invoked by HandleClick with the item's Tag as the id; must be assigned before the first
        /// click.
        /// </summary>
        public CommandExecuteHandler Execute;

        /// <summary>
        /// Debug key: the dialog reports the focused control.
        /// </summary>
        public const Keys Debug_ControlKey_Info = Keys.Control | Keys.Shift | Keys.Alt | Keys.I;

        public void Define(Enum commandId, string commandTextId)
        {
            Define(commandId, commandTextId, Keys.None, '\0', null);
        }

        public void Define(Enum commandId, string commandTextId, Keys commandKeys)
        {
            Define(commandId, commandTextId, commandKeys, '\0', null);
        }

        public void Define(Enum commandId, string commandTextId, Keys commandKeys, Image commandImage)
        {
            Define(commandId, commandTextId, commandKeys, '\0', commandImage);
        }

        /// <summary>
        /// Command text is looked up through Context.MapKeyToText. Dictionary.Add throws
        /// ArgumentException if the id or its non-None primary key is already registered, and no
        /// prompt is shown here, unlike in AddKey.
        /// </summary>
        public void Define(Enum commandId, string commandTextId, Keys commandKeys, char commandCh, Image commandImage)
        {
            CommandInfos ci = new CommandInfos(Context.MapKeyToText(commandTextId), commandImage, commandKeys, commandCh);
            Commands.Add(commandId, ci);

            if (ci.PrimaryKey.Keys != Keys.None)
            {
                CommandsKeysMap.Add(ci.PrimaryKey.Keys, commandId);
            }
        }

        public void AddKey(Enum commandId, Keys commandKeys, char commandCh)
        {
            // Throws KeyNotFoundException unless Define has already run for this id; a key that
            // resolves to Keys.None is ignored entirely.
            CommandInfos ci = Commands[commandId];
            XKey xkey = new XKey(commandKeys, commandCh);
            if (xkey.Keys != Keys.None)
            {
                // The key is added to the command before the map insert, so on a duplicate it
                // stays in this command's list while the map still points to the first command.
                ci.AddKey(xkey);
                try
                {
                    CommandsKeysMap.Add(xkey.Keys, commandId);
                }
                catch
                {
                    // On a duplicate, the message shows both command ids; Cancel closes the form,
                    // and OK keeps the first mapping and continues.
                    if (MessageBox.Show(Form, "Key " + xkey.Keys + " is defined twice!" + "\n First commandId: " + CommandsKeysMap[xkey.Keys]
                                        + "\n Second commandId: " + commandId + "\n Second commandKeys: " + commandKeys + "\n Second commandCh: " + commandCh,
                                        "Spirit Level Error",
                                          MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        Form.Close();
                    }
                }

            }
        }

        public void AddKey(Enum commandId, Keys commandKeys)
        {
            AddKey(commandId, commandKeys, '\0');
        }

        /// <summary>
        /// Uses the primary key only; for Control+S the result is a newline, the localized
        /// ToolStrip.ShortcutKey text, a colon and the shortcut label.
        /// </summary>
        public string ShortCutText(Enum commandId)
        {
            CommandInfos ci = Commands[commandId];
            string shortCutText = ci.PrimaryKey.ShortCutText;
            if (shortCutText == null)
            {                                            // '\n' provokes that title is shown
                return "";
            }
            else
            {
                return "\n" + Context.MapKeyToText("ToolStrip.ShortcutKey") + ": " + shortCutText;
            }
        }


        /// <summary>
        /// Image-only item: its text is null, so the command text and shortcut appear only in the
        /// tooltip; a parent that is not a ToolStripMenuItem makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public ToolStripMenuItem CommandId_AddImageMenuItem(ToolStripItem parent, Enum commandId)
       {
            CommandInfos ci = Commands[commandId];
            ToolStripMenuItem tsmi = new ToolStripMenuItem(null, ci.Image, HandleClick)
            {
                Tag = commandId,
                ToolTipText = ci.Text + ShortCutText(commandId),
                Padding = new Padding(Ui.ScaleWidth(4))
        };
            ((ToolStripMenuItem)parent).DropDownItems.Add(tsmi);
            return tsmi;
        }

        public ToolStripMenuItem AddAsRadioMenuItem(ToolStripItem parent, Enum commandId)
        {
            return CommandId_AddToMenu(parent, commandId, true);
        }

        public ToolStripMenuItem CommandId_AddMenuItem(ToolStripItem parent, Enum commandId)
        {
            return CommandId_AddToMenu(parent, commandId, false);
        }

        /// <summary>
        /// Both kinds of item are tagged with the command id and wired to HandleClick, so a click
        /// passes that id on to Execute.
        /// </summary>
        public ToolStripMenuItem CommandId_AddToMenu(ToolStripItem parent, Enum commandId, bool isRadioItem)
        {
            CommandInfos ci = Commands[commandId];

            ToolStripMenuItem tsmi;
            if (isRadioItem)
            {
                tsmi = new ToolStripExtensions.ToolStripMenuItemRadioButton(ci.Text, ci.Image, HandleClick)
                {
                    Tag = commandId
                };
            }
            else
            {
                tsmi = new ToolStripMenuItem(ci.Text, ci.Image, HandleClick)
                {
                    Tag = commandId
                };
            }

            // A special-character shortcut is only displayed as text and ShortcutKeys stays None;
            // a plain key goes into ShortcutKeys, which the menu item both handles and displays
            // itself.
            if (ci.PrimaryKey.SpecialCh != '\0')
            {
                tsmi.ShortcutKeys = Keys.None;
                tsmi.ShortcutKeyDisplayString = DeviceKeyboard.OemCharacterToDisplayString(ci.PrimaryKey.Modifiers, ci.PrimaryKey.SpecialCh);
            }
            else
            {
                tsmi.ShortcutKeys = ci.PrimaryKey.Keys;
                tsmi.ShortcutKeyDisplayString = null;
            }
            ToolStripItemCollection tsc;

            // Only these three parent types supply a DropDownItems collection here; any other type
            // throws an exception whose message names the type.
            if (parent is ToolStripMenuItem)
            {
                tsc = ((ToolStripMenuItem)parent).DropDownItems;
            }
            else if (parent is ToolStripSplitButton)
            {
                tsc = ((ToolStripSplitButton)parent).DropDownItems;
            }
            else if (parent is ToolStripDropDownButton)
            {
                tsc = ((ToolStripDropDownButton)parent).DropDownItems;
            }
            else
            {
                throw new Exception("Bad type of CommandId parent " + parent.GetType());
            }
            tsc.Add(tsmi);

            return tsmi;
        }

        public ToolStripMenuItem CommandId_AddDropDown(MenuStrip parent, Enum commandId)
        {
            return CommandId_AddDropDown(parent.Items, commandId);
        }

        public ToolStripMenuItem CommandId_AddDropDown(ToolStripMenuItem parent, Enum commandId)
        {
            return CommandId_AddDropDown(parent.DropDownItems, commandId);
        }

        public ToolStripMenuItem CommandId_AddDropDown(ToolStripItemCollection parent, Enum commandId)
        {
            // A top-level drop-down gets no click handler. Its shortcut label is built as in
            // XKey.ShortCutText, but only when the primary key is not Keys.None.
            CommandInfos ci = Commands[commandId];

            string shortCutText = null;
            if (ci.PrimaryKey.Keys != Keys.None)
            {
                if (ci.PrimaryKey.SpecialCh != '\0')
                {
                    shortCutText = DeviceKeyboard.OemCharacterToDisplayString(ci.PrimaryKey.Modifiers, ci.PrimaryKey.SpecialCh);
                }
                else
                {
                    shortCutText = new KeysConverter().ConvertToString(ci.PrimaryKey.Keys);
                }
            }
            ToolStripMenuItem tsmi = new ToolStripMenuItem(ci.Text, ci.Image);
            tsmi.ShortcutKeyDisplayString = shortCutText;
            tsmi.Tag = commandId;
            // Hooking Opening makes AdaptMenuItem refresh the child items each time the list is
            // about to be shown.
            tsmi.DropDown.Opening += new CancelEventHandler(DropDownOpening);
            parent.Add(tsmi);
            return tsmi;
        }

        public void DropDownOpening(object sender, CancelEventArgs e)
        {
            ToolStripDropDownMenu tsdd = (ToolStripDropDownMenu)sender;
            foreach (object xo in tsdd.Items)
            {
                // Items that are not ToolStripMenuItem are skipped; each ToolStripMenuItem child
                // must carry an Enum in Tag, or the cast throws.
                ToolStripMenuItem xtsmi = xo as ToolStripMenuItem;
                if (xtsmi != null)
                {
                    AdaptMenuItem((Enum)xtsmi.Tag, xtsmi); // let the main app update the enabled check mark things. 
                }
            }
        }

        public void CommandId_AddSeparator(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Add(new ToolStripExtensions.ToolStripSeparatorEx());
        }

        public void HandleClick(object sender, EventArgs e)        // click on menu item, button or shortcut key
        {
            // Both branches read the id from Tag and pass false for key; senders of any other type
            // are ignored.
            if (sender is ToolStripItem)                           // menu item or button
            {
                Execute((Enum)((ToolStripItem)sender).Tag, false);
            }
            else if (sender is Control)
            {
                Execute((Enum)((Control)sender).Tag, false);    // shortcut key
            }
        }
    }
}
