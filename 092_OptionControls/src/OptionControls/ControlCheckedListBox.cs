using System;

namespace OptionControls {
    internal class ControlCheckedListBox : System.Windows.Forms.CheckedListBox {

        // Provide last known selected index (ala PdnColorPaletteBox ...)
        private int _lastSelectedIndex;

        // Set/reset ItemChecked event for pass through ...
        public EventHandler ItemChecked = null;

        /// <summary>
        /// The selection is saved and cleared when focus leaves, so no highlight shows while the
        /// list is inactive.
        /// </summary>
        protected override void OnLeave(EventArgs e) {
            _lastSelectedIndex = this.SelectedIndex;
            this.SelectedIndex = -1;
            base.OnLeave(e);
        }

        protected override void OnEnter(EventArgs e) {
            // Restores the index saved on leave; before the first leave this is 0, which selects
            // the first item.
            if(_lastSelectedIndex < this.Items.Count) {
                this.SelectedIndex = _lastSelectedIndex;
            }
            base.OnEnter(e);
        }

        // Remove ItemChecked listeners existing at beginning and reassign them thereafter ...
        // see also comment at main form "Restart edit session event problems"
        // Applies to Control code (the "normal" part of client code ...).
        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs e) {
            // Listeners are detached while the new check state is applied, so setting the state
            // does not fire them again; they are then reattached and called once, in their
            // original order.
            base.OnItemCheck(e);
            if(ItemChecked != null) {
                // Remove ...
                Delegate[] dlgt = ItemChecked.GetInvocationList();
                foreach(Delegate item in dlgt) {
                    this.ItemChecked -= (EventHandler)item;
                }
                // ... apply; could be surrounded with matching semaphores if neccessary ...
                base.SetItemCheckState(e.Index, e.NewValue);
                // ... redo
                foreach(Delegate item in dlgt) {
                    this.ItemChecked += (EventHandler)item;
                }
                ItemChecked(this, e);
            }
        }

        public ControlCheckedListBox() : base() {
            DoubleBuffered = true;
        }
    }
}
