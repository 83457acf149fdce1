/*
 * Builds a three-column form, label then X then Y, for the graph settings and copies values
 * between it and the graph token. While Link is checked, each X/Y pair of number boxes mirrors the
 * other. InitDialogFromToken clears the link while it loads the four numbers, so each axis keeps
 * its own value, then restores it. Type and placement are radio groups whose button positions are
 * the token's integer codes, and out-of-range codes are clamped or mapped when loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;

namespace GraphMaker
{
	/// <summary>
	/// Edits the graph token: squares and major-line spacing on each axis (linked or not), grid or
	/// checkerboard, the grid's placement, and the drawing options.
	/// </summary>
	public class EffectPluginConfigDialog : EffectConfigDialog
	{
		/// <summary>
		/// Squares must be at least 1 per axis, while the major spacing may be 0.
		/// </summary>
		private NumericUpDown xSquares, ySquares, xMajor, yMajor;
		private RadioButton typeGrid, typeChecker;
		/// <summary>
		/// The array index is the token's DrawMode: 0 top left, 1 centre, 2 centre square, 3 bottom
		/// right.
		/// </summary>
		private RadioButton[] drawModes;
		private CheckBox alpha, keepBG, invert, useBrushWidth, useVariation, linked;

		public EffectPluginConfigDialog()
		{
			Text = EffectPlugin.StaticName.Trim();
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 3, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
			// Row 0 is a header over the X and Y columns, and the numbered rows below follow it.
			table.Controls.Add(new Label { Text = "X", AutoSize = true }, 1, 0);
			table.Controls.Add(new Label { Text = "Y", AutoSize = true }, 2, 0);
			xSquares = Number(1, 1000);
			ySquares = Number(1, 1000);
			AddRow(table, 1, "Squares", xSquares, ySquares);
			xMajor = Number(0, 1000);
			yMajor = Number(0, 1000);
			AddRow(table, 2, "Major line every (0: none)", xMajor, yMajor);
			linked = new CheckBox { Text = "Link X and Y", AutoSize = true };
			table.Controls.Add(linked, 1, 3);
			table.SetColumnSpan(linked, 2);
			// While linked, a change on one axis is copied to the other.
			xSquares.ValueChanged += (s, e) => { if (linked.Checked) ySquares.Value = xSquares.Value; };
			// Each copy fires the other box's handler, which writes back the same value;
			// NumericUpDown raises ValueChanged only on a real change, so the pair stops after one
			// round.
			ySquares.ValueChanged += (s, e) => { if (linked.Checked) xSquares.Value = ySquares.Value; };
			xMajor.ValueChanged += (s, e) => { if (linked.Checked) yMajor.Value = xMajor.Value; };
			yMajor.ValueChanged += (s, e) => { if (linked.Checked) xMajor.Value = yMajor.Value; };

			typeGrid = Choice("Grid", Properties.Resources.modeG);
			typeChecker = Choice("Checkerboard", Properties.Resources.modeC);
			// The type group sits in column 0 of row 4, beside the placement group spanning
			// columns 1 and 2.
			table.Controls.Add(Group("Type", typeGrid, typeChecker), 0, 4);
			drawModes = new[]
			{
				Choice("Top left", Properties.Resources.gridTL), Choice("Centre", Properties.Resources.gridCC),
				Choice("Centre square", Properties.Resources.gridCS), Choice("Bottom right", Properties.Resources.gridBR)
			};
			// All four placement buttons share one panel, so checking one unchecks the others.
			GroupBox placement = Group("Grid placement", drawModes);
			table.Controls.Add(placement, 1, 4);
			table.SetColumnSpan(placement, 2);

			keepBG = new CheckBox { Text = "Keep background", AutoSize = true };
			alpha = new CheckBox { Text = "Alpha only", AutoSize = true };
			invert = new CheckBox { Text = "Swap colors", AutoSize = true };
			useBrushWidth = new CheckBox { Text = "Use brush width", AutoSize = true };
			useVariation = new CheckBox { Text = "Fill the other squares", AutoSize = true };
			FlowLayoutPanel options = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };
			options.Controls.AddRange(new Control[] { keepBG, alpha, invert, useBrushWidth, useVariation });
			table.Controls.Add(options, 0, 5);
			table.SetColumnSpan(options, 3);

			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			okButton.Click += (s, e) => FinishTokenUpdate();
			FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			// The buttons take row 6 across all columns; right-to-left flow with Cancel added
			// first puts OK to the left of Cancel.
			table.Controls.Add(buttons, 0, 6);
			table.SetColumnSpan(buttons, 3);
			Controls.Add(table);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		private static NumericUpDown Number(int min, int max)
		{
			// Whole numbers only, because DecimalPlaces keeps its default of 0.
			return new NumericUpDown { Minimum = min, Maximum = max, Width = 70 };
		}

		private static void AddRow(TableLayoutPanel table, int row, string label, Control x, Control y)
		{
			table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			table.Controls.Add(x, 1, row);
			table.Controls.Add(y, 2, row);
		}

		private static RadioButton Choice(string text, Image image)
		{
			return new RadioButton { Text = text, Image = image, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = true };
		}

		private static GroupBox Group(string text, params RadioButton[] choices)
		{
			// The panel is placed by hand inside the group box, below its caption, and the group
			// auto-sizes around it.
			FlowLayoutPanel flow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Location = new Point(6, 18) };
			flow.Controls.AddRange(choices);
			GroupBox group = new GroupBox { Text = text, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			group.Controls.Add(flow);
			return group;
		}

		private static void SetNumber(NumericUpDown number, int value)
		{
			// Value outside Minimum..Maximum throws, so the value is clamped; XSquares 0 shows as
			// 1 and XMajor 5000 as 1000, and OK writes those back.
			number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, value));
		}

		protected override void InitialInitToken()
		{
			theEffectToken = new EffectPluginConfigToken();
		}

		protected override void InitDialogFromToken(EffectConfigToken effectToken)
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
			// Unlinked while the axes are set, so each gets its own value.
			linked.Checked = false;
			SetNumber(xSquares, token.XSquares);
			SetNumber(ySquares, token.YSquares);
			SetNumber(xMajor, token.XMajor);
			SetNumber(yMajor, token.YMajor);
			// Checking the box copies nothing; only a later change to one of the numbers is
			// mirrored.
			linked.Checked = token.Linked;
			// Any Type other than 1 shows as Grid, so a Type of 2 loads as Grid and is saved back
			// as 0.
			typeGrid.Checked = token.Type != 1;
			typeChecker.Checked = token.Type == 1;
			// DrawMode is clamped to the array: 7 checks Bottom right (3) and -1 checks Top left
			// (0).
			drawModes[Math.Max(0, Math.Min(drawModes.Length - 1, token.DrawMode))].Checked = true;
			alpha.Checked = token.Alpha;
			keepBG.Checked = token.KeepBG;
			invert.Checked = token.Invert;
			useBrushWidth.Checked = token.UseBrushWidth;
			useVariation.Checked = token.UseVariation;
		}

		protected override void InitTokenFromDialog()
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;
			token.XSquares = (int)xSquares.Value;
			token.YSquares = (int)ySquares.Value;
			token.XMajor = (int)xMajor.Value;
			token.YMajor = (int)yMajor.Value;
			token.Type = typeChecker.Checked ? 1 : 0;
			// This stores the position of the checked placement button; FindIndex gives -1 only if
			// none is checked, and InitDialogFromToken always checks one.
			token.DrawMode = Array.FindIndex(drawModes, r => r.Checked);
			token.Alpha = alpha.Checked;
			token.KeepBG = keepBG.Checked;
			token.Invert = invert.Checked;
			token.UseBrushWidth = useBrushWidth.Checked;
			token.UseVariation = useVariation.Checked;
			// Linked is saved alongside the numbers, which can still differ if they were unequal
			// when the box was checked.
			token.Linked = linked.Checked;
		}
	}
}
