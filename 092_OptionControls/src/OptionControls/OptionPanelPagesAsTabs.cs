/*
 * Hosts OptionPanelPage children, each in its own tab. Add records a page in _octpList, wraps it
 * in an InternalTabPage and forwards the page's value changes. Layout flows downward: OnLayout
 * sizes the InternalTabControl, which widens every tab to the selected tab's width and sets its
 * own height from the tallest page. Each InternalTabPage fits its single child. The value methods
 * visit pages in add order and store the selected tab under Id + ".PageIndex".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
	public sealed class OptionPanelPagesAsTabs : OptionControl, IEnumerable<OptionPanelPage>
	{
		private readonly InternalTabControl _tabControl;
		/// <summary>
		/// Holds pages in add order; every value, reset and lookup method iterates it.
		/// </summary>
		private List<OptionPanelPage> _octpList;
		/// <summary>
		/// Started in the constructor; it feeds only the timing trace in Add.
		/// </summary>
		private Stopwatch sw = new Stopwatch();
		private int _defaultPageIndex;
		private TimeSpan tsAddEnd;
		#region API
		public void Add(OptionPanelPage optionPage)
		{
			// A null page is ignored. A page's image is appended to the shared ImageList, and the
			// tab takes the last index.
			if (optionPage == null) return;
			
			Ui.Test("Layout: " + Id + " add " + optionPage.Id + " begin");
			
			_tabControl.SuspendLayout();
			var a = sw.Elapsed;
			_octpList.Add(optionPage);
			var tabPage = new InternalTabPage { Name = "TabPage." + optionPage.Id, Height = 0 };
			tabPage.SuspendLayout();
			if (Ui.IsPdn4) tabPage.BackColor = Color.White;
			
			// OptionPanelPage.Pages
			optionPage.Pages = this;
			
			// OptionPanelPage.ClientArea
			tabPage.Text = optionPage.DisplayName;
			if (optionPage.DisplayImage != null)
			{
				_tabControl.ImageList.Images.Add(optionPage.DisplayImage);
				tabPage.ImageIndex = _tabControl.ImageList.Images.Count - 1;
			}
			tabPage.ToolTipText = optionPage.ToolTipText;
			optionPage.ToolTipTextChanged += OptionPage_ToolTipTextChanged;
			
			// OptionPanelPage entry => ControlPanel
			tabPage.Controls.Add(optionPage);
			
			// OptionPanelPagesAsTabs.Controls
			var b = sw.Elapsed;
			_tabControl.TabPages.Add(tabPage);
			
			// Traces the gap since the previous Add ended (or since construction), the setup time,
			// the TabPages.Add time, and the total elapsed since construction.
			Ui.Test("Timing: Add " + optionPage.Id + ": " + Math.Round((a - tsAddEnd).TotalMilliseconds) + " + "
				+ Math.Round((b - a).TotalMilliseconds) + " + "
				+ Math.Round((sw.Elapsed - b).TotalMilliseconds) + " (" + Math.Round(sw.Elapsed.TotalMilliseconds) + "ms)");
			tsAddEnd = sw.Elapsed;
			
			tabPage.ResumeLayout(false);
			_tabControl.ResumeLayout(false);
			
			optionPage.ValueChanged += ChildOptionControl_ValueChanged;
			
			Ui.Test("Layout: " + Id + " add " + optionPage.Id + " end");
		}
		
		private void OptionPage_ToolTipTextChanged(object sender, EventArgs e)
		{
			var optionPage = sender as OptionPanelPage;
			var tabPage = OptionPageToTabPage(optionPage);
			if (tabPage != null) tabPage.ToolTipText = optionPage.ToolTipText;
		}
		
		private TabPage OptionPageToTabPage(OptionPanelPage optionPage)
		{
			// Each tab made by Add holds its page as its first control; a null sender therefore
			// matches no tab and null is returned.
			foreach (TabPage c in _tabControl.TabPages)
			{
				if (c.Controls[0] == optionPage) return c;
			}
			return null;
		}

		public IEnumerator<OptionPanelPage> GetEnumerator()
		{
			// Yields pages in add order; calling Add during enumeration makes List<T> throw
			// InvalidOperationException.
			foreach (var oc in _octpList) yield return oc;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		private void ChildOptionControl_ValueChanged(object sender, OptionValueEventArgs ovea)
		{
			OnChildValueChanged(ovea);
		}
		#endregion

		#region producer
		public bool Multiline
		{
			get { return _tabControl.Multiline; }
			set { _tabControl.Multiline = value; }
		}
		
		public TabSizeMode SizeMode
		{
			get { return _tabControl.SizeMode; }
			set { _tabControl.SizeMode = value; }
		}
		
		public bool ShowToolTips
		{
			get { return _tabControl.ShowToolTips; }
			set { _tabControl.ShowToolTips = value; }
		}
		#endregion
		
		public OptionPanelPagesAsTabs(Enum optId, OptionContext optContext)
			: this(optId, optContext, 0)
		{
		}

		public OptionPanelPagesAsTabs(Enum optId, OptionContext optContext, int defaultPageIndex)
			: base(optId, optContext)
		{
			sw.Reset();
			sw.Start();
			tsAddEnd = sw.Elapsed;
			SuspendLayout();
			
			DoubleBuffered = true;

			_octpList = new List<OptionPanelPage>();

			_tabControl = new InternalTabControl
			{
				Name = "InternalTabControl." + Id,
				Height = 0,
				Multiline = true,
				SizeMode = TabSizeMode.FillToRight,
				ImageList = new ImageList(),
				ShowToolTips = true
			};
			_tabControl.ImageList.ImageSize = Ui.ScaleSize(new Size(16, 16));
			
			if (Ui.IsPdn4) BackColor = Color.White;
			_tabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
			// The base class's display name, label and description controls are added around the
			// tab control in this order.
			Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _tabControl, _descriptionControl });
			
			ResumeLayout(false);
			
			_defaultPageIndex = defaultPageIndex;
			PageIndex = _defaultPageIndex;
			// False makes ValuesToOption always return to the default page instead of a stored
			// index.
			RestorePageIndex = false;
		}

		public bool RestorePageIndex { get; set; }
		
		protected override void OnLayout(LayoutEventArgs levent)
		{
			Ui.Test("Layout:    { OptionPanelPagesAsTabs." + Id);
			
			var y = LayoutBegin();

			Rectangle labelBounds;
			var x = LayoutLabel(y, out labelBounds);

			// The tab control must be positioned and sized before PerformLayout, because its
			// OnLayout sets its height and LayoutEnd reads the resulting Bottom.
			_tabControl.Location = new Point(x, y);
			_tabControl.Width = ClientSize.Width - x;
			_tabControl.PerformLayout();

			_labelControl.Bounds = labelBounds;

			LayoutEnd(_tabControl.Bottom);
			
			base.OnLayout(levent);
			
			Ui.Test("Layout:    } OptionPanelPagesAsTabs." + Id + " => clientH=" + ClientSize.Height);
		}

		private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			PageIndex = _tabControl.SelectedIndex;
			// Changing tabs raises a value change, so the selected page counts as an option value.
			OnValueChanged();
		}

		public int PageIndex
		{
			get { return _tabControl.SelectedIndex; }
			set { _tabControl.SelectedIndex = value; }
		}

		internal class InternalTabPage : TabPage
		{
			protected override void OnLayout(LayoutEventArgs levent)
			{
				Ui.Test("Layout:    { " + Name + " (Width=" + Width + ") (Visible=" + Visible + ")");
				
				// With topMargin 8, bottomMargin 8 and a child 100 pixels tall, the client height
				// becomes 116; base.OnLayout is not called.
				int xMargin = Ui.leftMargin - Ui.indent;
				int yMargin = Ui.topMargin;
				int rightMargin = Ui.rightMargin;
				int bottomMargin = Ui.bottomMargin;

				if (Controls.Count > 0)
				{
					var opc = (OptionControl)Controls[0];
					opc.Location = new Point(xMargin, yMargin);
					opc.Width = ClientSize.Width - (xMargin + rightMargin);
					opc.PerformLayout();
					ClientSize = new Size(ClientSize.Width, yMargin + opc.Height + bottomMargin);
				}
				Ui.Test("Layout:    } " + Name + " => clientH=" + ClientSize.Height);
			}
		}

		internal class InternalTabControl : TabControl
		{			
			protected override void OnLayout(LayoutEventArgs levent)
			{
				Ui.Test("Layout:  { " + Name);
				
				int maxHeight = 0;
				
				// With no selected tab, the height is left unchanged.
				if (SelectedTab != null)
				{
					var w = SelectedTab.Width;
					
					Ui.Test("  SelectedTab.Width is " + SelectedTab.Width);

					foreach (TabPage page in TabPages)
					{
						// pages take all the width of the tabcontrol
						page.Width = w;
						
						// compute max height of the pages
						var currentPageHeight = Ui.topMargin + page.Controls[0].Height + Ui.bottomMargin;
						if (currentPageHeight > maxHeight)
							maxHeight = currentPageHeight;
						Ui.Test("Got Page " + page.Name + " height: " + currentPageHeight);
					}		
					// height = max page height + (h - disp)
					maxHeight = maxHeight + (ClientSize.Height - DisplayRectangle.Height);
					
					// setting the new height
					ClientSize = new Size(ClientSize.Width, maxHeight);
				}

				Ui.Test("Layout:  } " + Name + " => clientH=" + ClientSize.Height + " maxH=" + maxHeight);
			}
		}
		
		public static int GetOptionPageIndex(Enum optId, OptionDictionary values)
		{
			// Unboxing throws InvalidCastException if the stored value is not an int.
			return (int)values[optId.ToString() + ".PageIndex"];
		}
		
		public override void OptionDefaultToValues(OptionDictionary values)
		{
			foreach (var v in _octpList) v.OptionDefaultToValues(values);
			values[Id + ".PageIndex"] = _defaultPageIndex;
		}

		public override void OptionToValues(OptionDictionary values)
		{
			foreach (var v in _octpList) v.OptionToValues(values);
			values[Id + ".PageIndex"] = PageIndex;
		}
 
		public override void ValuesToOption(OptionDictionary values)
		{
			foreach (var v in _octpList)
			{
				Ui.Debug(Id + ": Set option " + v.Id);
				try
				{
					// Pages marked ValuesToOptionBlocked are skipped. The first failure stops the
					// loop and is rethrown with the page Id as its message and the original as
					// inner exception.
					if(v.ValuesToOptionBlocked == false)
					v.ValuesToOption(values);
				}
				catch (Exception ex)
				{
					throw new Exception(v.Id, ex);
				}
			}
			
			if (RestorePageIndex)
			{
				object val;
				// Falls back to the default page when the key is absent.
				PageIndex = values.TryGetValue(Id + ".PageIndex", out val) ? (int)val : _defaultPageIndex;
				return;
			}
			
			PageIndex = _defaultPageIndex;
		}

		protected override void OnReset()
		{
			foreach (var v in _octpList) v.Reset();
			PageIndex = _defaultPageIndex;
		}

		public override OptionControl OptionControlById(string id)
		{
			// Returns the first match across pages in add order before asking the base class.
			foreach (var opg in _octpList)
			{
				var oc = opg.OptionControlById(id);
				if (oc != null) return oc;
			}
			return base.OptionControlById(id);
		}

		public override string CollectId(HashSet<string> idSet)
		{
			foreach (var opg in _octpList)
			{
				// Stops at the first duplicate reported by any page, so pages after it add nothing
				// to idSet.
				var duplicateId = opg.CollectId(idSet);
				if (duplicateId != null) return duplicateId;
			}
			return base.CollectId(idSet);
		}
	}
}
