/*
 * A ListView subclass that catches the item-changing notification WinForms reflects back to the
 * control. It turns that notification into a cancelable ItemSelectionChanging event and vetoes the
 * change when a handler sets Cancel. SetSortIcon asks the native header for each column's format
 * flags, sets or clears the sort arrows, and writes them back. When the handle is created on
 * Windows NT 6 or later, the control applies the explorer visual theme. The constructor turns on
 * double buffering.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace ControlExtensions {
    // EventArgs класс для ItemSelectionChanging
    internal class ListViewExItemSelectionChangingEventArgs : CancelEventArgs {
        /// <summary>
        /// Raw values copied from the native notification: the item index and its new and old state
        /// bit masks.
        /// </summary>
        private int _index;
        private int _newState;
        private int _oldState;

        internal ListViewExItemSelectionChangingEventArgs(int index, int newState, int oldState) {
            this._index = index;
            this._newState = newState;
            this._oldState = oldState;
        }

        internal int Index { get { return _index; } }
        internal int NewState { get { return _newState; } }
        internal int OldState { get { return _oldState; } }
    }

    internal class MyListView : ListView {
        protected const int WM_USER = 0x0400;
        protected const int WM_NOTIFY = 0x4E;
        protected const int OCM__BASE = WM_USER + 0x1C00;
        /// <summary>
        /// The reflected WM_NOTIFY message: 0x0400 + 0x1C00 + 0x4E = 0x204E.
        /// </summary>
        protected const int OCM_NOTIFY = OCM__BASE + WM_NOTIFY;
        protected const int LVN_FIRST = -100;
        /// <summary>
        /// Notification codes are negative, so item-changing is -100.
        /// </summary>
        protected const int LVN_ITEMCHANGING = LVN_FIRST - 0;
        protected const int LVIF_STATE = 0x0008;
        protected const int LVIS_SELECTED = 0x0002;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, IntPtr lParam);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        /// <summary>
        /// Native notification header, read first so the larger NMLISTVIEW is only read when the
        /// code matches.
        /// </summary>
        protected struct NMHDR {
            internal IntPtr _hwndFrom;
            internal IntPtr _idFrom;
            internal int _code;
        }

        protected struct NMLISTVIEW {
            internal NMHDR _hdr;
            internal int _iItem;
            internal int _iSubItem;
            internal int _uNewState;
            internal int _uOldState;
            internal int _uChanged;
            internal POINT _ptAction;
            internal int _lParam;
        }

        protected struct POINT {
            internal int _x;
            internal int _y;
        }

        /// <summary>
        /// For a cancelled change, the message gets a nonzero result and never reaches the base
        /// handler. Every other message is passed on unchanged.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if (m.Msg == OCM_NOTIFY) {
                NMHDR nmhdr = (NMHDR)m.GetLParam(typeof(NMHDR));
                if (nmhdr._code == LVN_ITEMCHANGING) {
                    NMLISTVIEW nmListView = (NMLISTVIEW)m.GetLParam(typeof(NMLISTVIEW));
                    // Only changes that touch item state raise the event. Other changes, such as
                    // text, go straight to the base handler.
                    if ((nmListView._uChanged & LVIF_STATE) != 0) {
                        ListViewExItemSelectionChangingEventArgs e = new ListViewExItemSelectionChangingEventArgs(
                            nmListView._iItem, nmListView._uNewState, nmListView._uOldState);
                        this.OnItemSelectionChanging(e);
                        if (e.Cancel) {
                            // A nonzero result for LVN_ITEMCHANGING makes the native list view
                            // reject the change. Returning here keeps the base handler from
                            // setting another result.
                            m.Result = new IntPtr(1);
                            return;
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        public delegate void ItemSelectionChangingEventHandler(object sender, ListViewExItemSelectionChangingEventArgs e);

        /// <summary>
        /// Raises the event synchronously inside WndProc, so a handler's Cancel is seen before the
        /// result is set.
        /// </summary>
        protected virtual void OnItemSelectionChanging(ListViewExItemSelectionChangingEventArgs e) {
            if (ItemSelectionChanging != null) {
                this.ItemSelectionChanging((object)this, e);
            }
        }

        public event ItemSelectionChangingEventHandler ItemSelectionChanging;

        // Sets or removes sorting direction indicator on specified column
        public void SetSortIcon(int columnIndex, SortOrder order) {
            // The header is a separate native window, so all column format messages go to its
            // handle.
            IntPtr headerHandle = SendMessage(this.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            // Every column is visited so that at most the chosen column keeps an arrow.
            for (int columnNumber = 0; columnNumber <= this.Columns.Count - 1; columnNumber++) {
                IntPtr columnPtr = new IntPtr(columnNumber);
                // With only the format mask set, GETITEM fills fmt and SETITEM changes only fmt.
                HDITEM item = new HDITEM() {
                    mask = HDITEM.Mask.Format
                };
                // Zero means the header rejected the call. Win32Exception picks up the last error
                // saved by SetLastError.
                if (SendMessage(headerHandle, HDM_GETITEM, columnPtr, ref item) == IntPtr.Zero) {
                    throw new Win32Exception();
                }

                // Example: columnIndex 2 with Ascending. Column 2 loses SortDown and gains SortUp,
                // while columns 0, 1 and 3 lose both flags.
                if (order != SortOrder.None && columnNumber == columnIndex) {
                    switch (order) {
                        case System.Windows.Forms.SortOrder.Ascending:
                            item.fmt &= ~HDITEM.Format.SortDown;
                            item.fmt |= HDITEM.Format.SortUp;
                            break;
                        case System.Windows.Forms.SortOrder.Descending:
                            item.fmt &= ~HDITEM.Format.SortUp;
                            item.fmt |= HDITEM.Format.SortDown;
                            break;
                    }
                } else {
                    // Also runs for SortOrder.None or an index that matches no column, so all
                    // arrows are cleared.
                    item.fmt &= ~(HDITEM.Format.SortDown | HDITEM.Format.SortUp);
                }

                if (SendMessage(headerHandle, HDM_SETITEM, columnPtr, ref item) == IntPtr.Zero) {
                    throw new Win32Exception();
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Major version 6 or higher on the NT platform.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
            // The classic theme looks better with these settings, so apply them only for Vista+
            {
                SetWindowTheme(this.Handle, "explorer", null);
            }
        }

        public MyListView() {
            // Double buffering reduces flicker while items repaint.
            DoubleBuffered = true;
        }

        public const int LVM_FIRST = 0x1000;
        /// <summary>
        /// 0x1000 + 31 = 0x101F, which returns the header control's handle.
        /// </summary>
        public const int LVM_GETHEADER = LVM_FIRST + 31;
        public const int HDM_FIRST = 0x1200;
        /// <summary>
        /// Header item messages: GETITEM is 0x120B and SETITEM is 0x120C.
        /// </summary>
        public const int HDM_GETITEM = HDM_FIRST + 11;
        public const int HDM_SETITEM = HDM_FIRST + 12;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, ref HDITEM lParam);

        // Интерефейсы, структуры и константы
        public struct HDITEM {
            [Flags]
            public enum Mask {
                Format = 0x4,
            };

            [Flags]
            public enum Format {
                SortUp = 0x400,
                SortDown = 0x200,
            };

            public Mask mask;
            public int cxy;
            /// <summary>
            /// With CharSet.Auto on SendMessage, the text pointer is marshaled as a platform
            /// string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public Format fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
            public uint state;
        }
    }
}
