// Stand-in for the host's IndirectUI dialog: a plain form with a label and a control per property, OK and Cancel.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    public sealed class PropertyBasedEffectConfigDialog : EffectConfigDialog
    {
        private readonly PropertyCollection props;

        public PropertyBasedEffectConfigDialog(PropertyBasedEffect effect, PropertyCollection props, ControlInfo configUI, PropertyCollection windowProps)
        {
            Effect = effect;
            this.props = props;
            theEffectToken = new PropertyBasedEffectConfigToken(props);
            Text = (string)windowProps[ControlInfoPropertyNames.WindowTitle].Value;
            FormBorderStyle = (bool)windowProps[ControlInfoPropertyNames.WindowIsSizable].Value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
            FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
            foreach (PropertyControlInfo info in configUI.PropertyControls)
            {
                Property p = ((PropertyBasedEffectConfigToken)theEffectToken).Properties[info.Property.Name];
                string caption = info.ControlProperties.TryGetValue(ControlInfoPropertyNames.DisplayName.ToString(), out object dn) ? dn as string : p.Name;
                if (!string.IsNullOrEmpty(caption)) panel.Controls.Add(new Label { Text = caption, AutoSize = true });
                Control c = CreateControl(p, info);
                c.Enabled = !p.ReadOnly;
                p.ReadOnlyChanged += (s, e) => c.Enabled = !p.ReadOnly;
                panel.Controls.Add(c);
            }

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Dock = DockStyle.Bottom };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            WindowHelpContentType helpType = (WindowHelpContentType)windowProps[ControlInfoPropertyNames.WindowHelpContentType].Value;
            if (helpType != WindowHelpContentType.None)
            {
                string helpContent = (string)windowProps[ControlInfoPropertyNames.WindowHelpContent].Value;
                Button help = new Button { Text = "Help" };
                help.Click += (s, e) => ShowHelp(effect, helpType, helpContent);
                buttons.Controls.Add(help);
            }
            Controls.Add(panel);
            Controls.Add(buttons);
            Size content = panel.GetPreferredSize(Size.Empty), row = buttons.GetPreferredSize(Size.Empty);
            ClientSize = new Size(Math.Max(content.Width, row.Width) + 20, Math.Min(content.Height, 700) + row.Height + 10);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The Help button: CustomViaCallback (or its other name Custom) calls the effect's own OnWindowHelpButtonClicked(IWin32Window, string)
        /// with the help content, found by reflection as the host does; other kinds show the content as text.</summary>
        private void ShowHelp(PropertyBasedEffect effect, WindowHelpContentType type, string content)
        {
            if (type == WindowHelpContentType.CustomViaCallback || type == WindowHelpContentType.Custom)
            {
                System.Reflection.MethodInfo callback = effect.GetType().GetMethod("OnWindowHelpButtonClicked",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                    null, new[] { typeof(IWin32Window), typeof(string) }, null);
                callback?.Invoke(effect, new object[] { this, content });
            }
            else MessageBox.Show(this, content, Text);
        }

        private Control CreateControl(Property p, PropertyControlInfo info)
        {
            EventHandler changed = (s, e) => FinishTokenUpdate();
            switch (p)
            {
                case BooleanProperty _:
                case Int32Property _ when info.ControlType == PropertyControlType.CheckBox:
                    {
                        // A check box is captioned with its Description; an integer one holds 1 when checked, 0 when not.
                        info.ControlProperties.TryGetValue(ControlInfoPropertyNames.Description.ToString(), out object desc);
                        CheckBox cb = new CheckBox { Text = desc as string ?? string.Empty, Checked = Convert.ToInt32(p.Value) != 0, AutoSize = true, Name = p.Name };
                        cb.CheckedChanged += (s, e) => { p.Value = p is BooleanProperty ? (object)cb.Checked : cb.Checked ? 1 : 0; changed(s, e); };
                        return cb;
                    }
                case StaticListChoiceProperty choice:
                    {
                        ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240, Name = p.Name };
                        object[] values = choice.ValueChoices;
                        foreach (object v in values) combo.Items.Add(info.GetValueDisplayName(v));
                        combo.SelectedIndex = Array.IndexOf(values, choice.Value);
                        combo.SelectedIndexChanged += (s, e) => { choice.Value = values[combo.SelectedIndex]; changed(s, e); };
                        return combo;
                    }
                case StringProperty str:
                    {
                        TextBox tb = new TextBox { Text = str.Value, Width = 240, Multiline = info.ControlType == PropertyControlType.MultiLineTextBox, Name = p.Name };
                        tb.TextChanged += (s, e) => { str.Value = tb.Text; changed(s, e); };
                        return tb;
                    }
                case Int32Property i when info.ControlType == PropertyControlType.Button || info.ControlType == PropertyControlType.IncrementButton:
                    {
                        // A button captioned with its ButtonText: each click changes the value by one (back to the minimum past
                        // the maximum), which the parts read as one press.
                        info.ControlProperties.TryGetValue(ControlInfoPropertyNames.ButtonText.ToString(), out object text);
                        Button b = new Button { Text = text as string ?? p.Name, AutoSize = true, Name = p.Name };
                        b.Click += (s, e) => { i.Value = i.Value >= i.MaxValue ? i.MinValue : i.Value + 1; changed(s, e); };
                        return b;
                    }
                case Int32Property i:
                    return Number(p.Name, i.Value, i.MinValue, i.MaxValue, 0, v => { i.Value = (int)v; changed(null, EventArgs.Empty); });
                case DoubleProperty d:
                    return Number(p.Name, d.Value, d.MinValue, d.MaxValue, 4, v => { d.Value = (double)v; changed(null, EventArgs.Empty); });
                case DoubleVectorProperty dv:
                    {
                        FlowLayoutPanel xy = new FlowLayoutPanel { AutoSize = true, Name = p.Name };
                        xy.Controls.Add(Number(p.Name + ".X", dv.ValueX, dv.MinValueX, dv.MaxValueX, 4, v => { dv.ValueX = (double)v; changed(null, EventArgs.Empty); }));
                        xy.Controls.Add(Number(p.Name + ".Y", dv.ValueY, dv.MinValueY, dv.MaxValueY, 4, v => { dv.ValueY = (double)v; changed(null, EventArgs.Empty); }));
                        return xy;
                    }
                case DoubleVector3Property v3:
                    {
                        FlowLayoutPanel xyz = new FlowLayoutPanel { AutoSize = true, Name = p.Name };
                        xyz.Controls.Add(Number(p.Name + ".X", v3.Value.Item1, v3.MinValues.Item1, v3.MaxValues.Item1, 4, v => { v3.Value = Tuple.Create((double)v, v3.Value.Item2, v3.Value.Item3); changed(null, EventArgs.Empty); }));
                        xyz.Controls.Add(Number(p.Name + ".Y", v3.Value.Item2, v3.MinValues.Item2, v3.MaxValues.Item2, 4, v => { v3.Value = Tuple.Create(v3.Value.Item1, (double)v, v3.Value.Item3); changed(null, EventArgs.Empty); }));
                        xyz.Controls.Add(Number(p.Name + ".Z", v3.Value.Item3, v3.MinValues.Item3, v3.MaxValues.Item3, 4, v => { v3.Value = Tuple.Create(v3.Value.Item1, v3.Value.Item2, (double)v); changed(null, EventArgs.Empty); }));
                        return xyz;
                    }
                case Int32VectorProperty iv:
                    {
                        FlowLayoutPanel xy = new FlowLayoutPanel { AutoSize = true, Name = p.Name };
                        xy.Controls.Add(Number(p.Name + ".X", iv.ValueX, iv.MinValueX, iv.MaxValueX, 0, v => { iv.ValueX = (int)v; changed(null, EventArgs.Empty); }));
                        xy.Controls.Add(Number(p.Name + ".Y", iv.ValueY, iv.MinValueY, iv.MaxValueY, 0, v => { iv.ValueY = (int)v; changed(null, EventArgs.Empty); }));
                        return xy;
                    }
                default:
                    return new Label { Text = Convert.ToString(p.Value), AutoSize = true, Name = p.Name };
            }
        }

        /// <summary>
        /// Numbers get an up-down box in this stub. The host's default IndirectUI control for Int32
        /// and Double properties is a slider.
        /// </summary>
        private static NumericUpDown Number(string name, double value, double min, double max, int decimals, Action<decimal> set)
        {
            decimal Dec(double v) => (decimal)Math.Max(-7.9e27, Math.Min(7.9e27, v));
            NumericUpDown n = new NumericUpDown { Name = name, DecimalPlaces = decimals, Minimum = Dec(min), Maximum = Dec(max), Value = Dec(value), Width = 120 };
            n.Increment = decimals == 0 ? 1 : 0.01m;
            n.ValueChanged += (s, e) => set(n.Value);
            return n;
        }
    }
}
