/*
 * Shows a resizable dialog listing the key bindings of the given commands, one row per binding
 * with command id, label, modifiers and key, and lets the user sort by any column. The constructor
 * fills the list with texts looked up through the context and sorts by the first column ascending;
 * OnLoad then widens the window to fit the content-sized columns, OnLayout keeps the list inside
 * the Ui margins, and a column click toggles or changes the sort, which the nested comparer
 * applies to that column's text. A bare Escape closes the dialog.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Effects
{
    public class DialogInfoKeys : System.Windows.Forms.Form
    {
        private ControlExtensions.ControlContext Context;
        private ControlExtensions.AppCommands Commands;

        private ControlExtensions.MyListView _listView;

        /// <summary>
        /// Escape with no modifier closes the dialog and is reported as handled; other keys go to
        /// the base.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }


        /// <summary>
        /// Width is the sum of the content-fitted column widths plus the vertical scrollbar, 4
        /// pixels and the side margins, so the columns fit without horizontal scrolling: a 17-pixel
        /// scrollbar, margins of 8 each and columns totalling 400 give a client width of 437;
        /// height starts at a scaled 300.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            int sz = SystemInformation.VerticalScrollBarWidth + 4 + ControlExtensions.Ui.leftMargin + ControlExtensions.Ui.rightMargin;
            foreach (ColumnHeader col in _listView.Columns)
            {
                sz += col.Width;
            }
            ClientSize = new Size(sz, ControlExtensions.Ui.ScaleHeight(300));
            MinimumSize = new Size(ControlExtensions.Ui.ScaleWidth(340), ControlExtensions.Ui.ScaleHeight(200));
            _listView.SetSortIcon(sortColumn, sortOrder);
            CenterToParent();
            base.OnLoad(e);
        }
        /// <summary>
        /// Current sort state, read by OnLoad for the header icon and reset by the constructor to
        /// column 0 ascending.
        /// </summary>
        private SortOrder sortOrder = SortOrder.Ascending;

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine whether the column is the same as the last column clicked.
            if (e.Column == sortColumn)
            {
                // Reverse the current sort direction for this column.
                sortOrder = (sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                sortColumn = e.Column;
                sortOrder = SortOrder.Ascending;
            }

            // Update icon regardless of change
            _listView.SetSortIcon(sortColumn, sortOrder);

            // Set the ListViewItemSorter property to a new ListViewItemComparer
            // object. Setting this property immediately sorts the
            // ListView using the ListViewItemComparer object.
            _listView.ListViewItemSorter = new ListViewItemComparer(sortColumn, sortOrder);
        }

        private Int32 sortColumn;

        /// <summary>
        /// The list fills the client area minus the Ui margins on each side.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            _listView.Bounds = new Rectangle(ClientRectangle.X + ControlExtensions.Ui.leftMargin,
                ClientRectangle.Y + ControlExtensions.Ui.topMargin,
                ClientRectangle.Width - ControlExtensions.Ui.leftMargin - ControlExtensions.Ui.rightMargin,
                ClientRectangle.Height - ControlExtensions.Ui.topMargin - ControlExtensions.Ui.bottomMargin);
            base.OnLayout(levent);
        }

        public DialogInfoKeys(ControlExtensions.ControlContext context, string title, ControlExtensions.AppCommands commands)
        {

            Context = context;
            Commands = commands;


            SuspendLayout();
            // Dialog
            Text = title;
            FormBorderStyle = FormBorderStyle.Sizable;
            SizeGripStyle = SizeGripStyle.Hide;
            MaximizeBox = false;
            MinimizeBox = false;
            AllowDrop = false;
            ShowInTaskbar = false;

            Font = ControlExtensions.Ui.Font;
            // The background is set to white only when Ui.IsPdn4 holds.
            if (ControlExtensions.Ui.IsPdn4)
            {
                BackColor = Color.White;
            }

            // MyListView
            _listView = new ControlExtensions.MyListView();
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            ColumnHeader hdr1 = new ColumnHeader();
            // Header texts are looked up by key through the context.
            hdr1.Text = Context.MapKeyToText("Dialog.Info.Keys.CommandId"); // "Command Id";
            _listView.Columns.Add(hdr1);
            ColumnHeader hdr2 = new ColumnHeader();
            hdr2.Text = Context.MapKeyToText("Dialog.Info.Keys.CommandText"); // "Label";
            _listView.Columns.Add(hdr2);
            ColumnHeader hdr3 = new ColumnHeader();
            hdr3.Text = Context.MapKeyToText("Dialog.Info.Keys.Modifiers"); // "Modifiers";
            _listView.Columns.Add(hdr3);
            ColumnHeader hdr4 = new ColumnHeader();
            hdr4.Text = Context.MapKeyToText("Dialog.Info.Keys.Key"); // "Key";
            _listView.Columns.Add(hdr4);



            KeysConverter kconv = new KeysConverter();
            // Each modifier label gets a trailing plus so labels can be joined, such as the
            // Control text, a plus, the Shift text and a plus.
            string altKeyString = Context.MapKeyToText("Key.Alt") + "+";
            string ctrlKeyString = Context.MapKeyToText("Key.Control") + "+";
            string shiftKeyString = Context.MapKeyToText("Key.Shift") + "+";
            foreach (Enum command in Commands.Commands.Keys)
            {
                ControlExtensions.AppCommands.CommandInfos cmd;
                cmd = Commands.Commands[command];

                // A command with several bindings gets one row per binding, each repeating the
                // command id and label; a command with no bindings adds no row.
                for (int cmdSub = 0; cmdSub < cmd.xkeys.Length; cmdSub++)
                {
                    ListViewItem lvi = new ListViewItem(command.ToString());

                    string keyString = "";
                    string modifierString = "";

                    // A set SpecialCh is shown as that character; otherwise KeysConverter names
                    // the key code, with modifier bits masked off by Keys.KeyCode.
                    if (cmd.xkeys[cmdSub].SpecialCh != '\0')
                    {
                        keyString = cmd.xkeys[cmdSub].SpecialCh.ToString();
                    }
                    else
                    {
                        keyString = kconv.ConvertToString(cmd.xkeys[cmdSub].Keys & Keys.KeyCode);
                    }
                    Keys modifiers = cmd.xkeys[cmdSub].Modifiers;
                    // Modifiers are always listed in the order Alt, Control, Shift.
                    if ((modifiers & Keys.Alt) != 0)
                        modifierString += altKeyString;
                    if ((modifiers & Keys.Control) != 0)
                        modifierString += ctrlKeyString;
                    if ((modifiers & Keys.Shift) != 0)
                        modifierString += shiftKeyString;

                    // Sub-items follow the header order after the command id held in column 0:
                    // label, modifiers, key.
                    ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = cmd.Text;
                    lvi.SubItems.Add(lvsi);
                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = modifierString;
                    lvi.SubItems.Add(lvsi);
                    lvsi = new ListViewItem.ListViewSubItem();
                    lvsi.Text = keyString;
                    lvi.SubItems.Add(lvsi);

                    _listView.Items.Add(lvi);
                }
            }
            _listView.ShowItemToolTips = true;
            _listView.HideSelection = false;
            _listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            sortColumn = 0;
            sortOrder = SortOrder.Ascending;
            // Assigning the sorter sorts the rows immediately.
            _listView.ListViewItemSorter = new ListViewItemComparer(sortColumn, sortOrder);
            _listView.SetSortIcon(sortColumn, sortOrder);
            _listView.ColumnClick += new ColumnClickEventHandler(ListView_ColumnClick);

            // Layout
            this.Controls.AddRange(new Control[] { _listView});
            ResumeLayout(false);
        }

        /// <summary>
        /// Compares two rows by the text of one column with the culture-sensitive String.Compare;
        /// descending order swaps the arguments instead of negating the result.
        /// </summary>
        class ListViewItemComparer : IComparer
        {
            private int col;
            private SortOrder order;

            public ListViewItemComparer()
            {
                col = 0;
                order = SortOrder.Ascending;
            }
            public ListViewItemComparer(int column)
            {
                col = column;
                order = SortOrder.Ascending;
            }

            public ListViewItemComparer(int column, SortOrder newOrder)
            {
                col = column;
                order = newOrder;
            }

            public int Compare(object x, object y)
            {
                if (order == SortOrder.Ascending)
                {
                    return String.Compare(((ListViewItem)x).SubItems[col].Text,
                        ((ListViewItem)y).SubItems[col].Text);
                }
                else
                {
                    return String.Compare(((ListViewItem)y).SubItems[col].Text,
                        ((ListViewItem)x).SubItems[col].Text);
                }
            }
        }
    }
}
