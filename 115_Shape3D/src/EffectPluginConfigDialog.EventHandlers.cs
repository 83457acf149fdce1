/*
 * Drives the Shape3D effect's settings dialog. On load it chooses the UI language from the current
 * UI culture and restores the saved window size, position and splitter. On closing it either
 * stores or clears those values. Most control handlers first check whether the change can affect
 * the output, and call Render only if it can. Render does nothing while non_update is set, which
 * lets batch edits redraw once. Each rotation axis is held in two linked controls that update each
 * other. The pan pad turns mouse drags into obj_move_x/y values, and settings can be written to or
 * read from XML files through XmlSerializer.
 */
using PaintDotNet;
using PaintDotNet.Core;
using PaintDotNet.Direct2D1;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Shape3D.Properties;



namespace Shape3D
{
    public partial class EffectPluginConfigDialog : EffectConfigDialog
    {
        /// <summary>
        /// Runs once when the form loads. The order matters: asm must be set before lang_Change,
        /// which builds its ResourceManager from that assembly. The designer text of status_lang is
        /// captured into lang_text so that, if every resource lookup fails, the finally block in
        /// lang_Change still has a label to show.
        /// </summary>
        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            asm = Assembly.GetExecutingAssembly();
            lang_text = status_lang.Text;
            // If reading the culture throws, the current language_name is passed to lang_Change
            // instead.
            string elang = language_name;

            try
            {
                // A culture name such as "ja-JP" is accepted by lang_Change's "JA-" prefix test;
                // any other culture falls through to English.
                elang = CultureInfo.CurrentUICulture.Name;
            }
            catch(Exception)
            {
            }

            lang_Change(elang);

            try
            {
                // Saved layout is applied only after a previous close has stored it. Any exception
                // stops the remaining restore steps and leaves the designer layout in place for
                // those steps.
                if (Shape3D_DisplayData.Default.Shape3DDisplaySettingsRead)
                {
                    Size client_size = Shape3D_DisplayData.Default.Shape3DClientSize;

                    // Each saved dimension is capped by the form's MaximumSize on its own; for
                    // example, a stored 2000x900 with a maximum of 1600x1200 becomes 1600x900.
                    Size = new Size(Math.Min(client_size.Width, this.MaximumSize.Width),
                        Math.Min(client_size.Height, this.MaximumSize.Height));

                    Point loc = Shape3D_DisplayData.Default.Shape3DLocation;
                    Location = Shape3D_DisplayData.Default.Shape3DLocation;
                    // If this throws, the catch skips it silently; the Shown handler later moves
                    // an out-of-range splitter back to the middle.
                    main_splitContainer.SplitterDistance = Shape3D_DisplayData.Default.Shape3DSplitterDistance;
                }
            }
            catch
            {
            }

            displaySize();

            // The check box shows whether the last close saved window placement, so the user's
            // choice carries over between sessions.
            status_win.Checked = Shape3D_DisplayData.Default.Shape3DWinPosSize;
            // Deleting defaults is offered only when default data has been stored.
            default_delete.Enabled = Shape3D_DefaultData.Default.Shape3DDefaultDataRead;
        }

        /// <summary>
        /// ダイアログが閉じられる直前に呼び出される処理
        /// </summary>
        private void EffectPluginConfigDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reset runs first in both branches. Without it, stale stored values would be kept
            // alongside the new ones; in the unchecked branch it clears stored placement, so the
            // next Load skips the restore block.
            if (status_win.Checked == true)
            {
                Shape3D_DisplayData.Default.Reset();
                Shape3D_DisplayData.Default.Shape3DSplitterDistance = main_splitContainer.SplitterDistance;
                // The whole form Size is stored here, and Load applies it back to Size, so the two
                // stay consistent.
                Shape3D_DisplayData.Default.Shape3DClientSize = Size;
                Shape3D_DisplayData.Default.Shape3DLocation = Location;
                Shape3D_DisplayData.Default.Shape3DDisplaySettingsRead = true;
                Shape3D_DisplayData.Default.Shape3DWinPosSize = true;
                Shape3D_DisplayData.Default.Save();
            }
            else
            {
                Shape3D_DisplayData.Default.Reset();
            }
        }

        private void EffectPluginConfigDialog_Shown(object sender, EventArgs e)
        {
            // After the first layout, the button panel is snapped to sit directly above the status
            // strip. For example, a strip at Y=600 and a panel 40 high puts the panel at Y=560.
            if(bottom_button_panel.Location.Y != statusStrip1.Location.Y-bottom_button_panel.Height)
            {
                bottom_button_panel.SetBounds(
                    bottom_button_panel.Location.X,
                    statusStrip1.Location.Y - bottom_button_panel.Height,
                    bottom_button_panel.Width,
                    bottom_button_panel.Height);
            }

            // main_panel is then resized to end exactly where the button panel begins, so the two
            // do not overlap.
            if (main_panel.Height != bottom_button_panel.Location.Y)
            {
                main_panel.Height = bottom_button_panel.Location.Y;
            }

            try
            {
                // The splitter is valid when it lies between Panel1MinSize and Height -
                // Panel2MinSize - SplitterWidth. With Height 500, Panel2MinSize 25 and
                // SplitterWidth 4, the upper bound is 471. A valid restored value is kept as it
                // is.
                if(main_splitContainer.SplitterDistance >= main_splitContainer.Panel1MinSize &&
                        main_splitContainer.SplitterDistance <=
                            main_splitContainer.Height - main_splitContainer.Panel2MinSize - main_splitContainer.SplitterWidth)
                {
                    return;
                }

                // Otherwise the panels are split evenly; the catch ignores a failure so that
                // showing the dialog is not blocked.
                main_splitContainer.SplitterDistance = main_splitContainer.Height / 2;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the preset buttons in both panel headers. The buttons come in pairs with
        /// opposite meanings: shrinking Panel1 is the same as enlarging Panel2.
        /// </summary>
        private void panel_hedaer_button_Click(object sender, EventArgs e)
        {
            int p1_min_size = main_splitContainer.Panel1MinSize;
            // This is the largest splitter distance that still leaves Panel2 at its minimum
            // height.
            int p2_min_size = main_splitContainer.Height - main_splitContainer.Panel2MinSize - main_splitContainer.SplitterWidth;

            // The middle preset makes Panel1 just tall enough for its header plus the obj tab
            // control and a 20-pixel margin, capped at half the container. For example, a header
            // of 24 and obj at Y=10 with height 300 gives 354; in a 600-high container that
            // becomes 300.
            int p1_between_size = Math.Min(panel1_header.Height + obj.Location.Y + obj.Height + 20,
                                        main_splitContainer.Height/2);

            try
            {
                if (sender.Equals(panel1_hedaer_button_min) || sender.Equals(panel2_hedaer_button_max))
                {
                    main_splitContainer.SplitterDistance =  p1_min_size;
                }
                else if(sender.Equals(panel1_hedaer_button_harf) || sender.Equals(panel2_hedaer_button_harf))
                {
                    main_splitContainer.SplitterDistance = p1_between_size;
                }
                else if (sender.Equals(panel1_hedaer_button_max) || sender.Equals(panel2_hedaer_button_min))
                {
                    main_splitContainer.SplitterDistance = p2_min_size;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Turns off forced splitter repaints while the user drags the form edge; ResizeEnd turns
        /// them back on.
        /// </summary>
        private void EffectPluginConfigDialog_ResizeBegin(object sender, EventArgs e)
        {
            refresh_flag = false;
        }

        private void EffectPluginConfigDialog_ResizeEnd(object sender, EventArgs e)
        {
            refresh_flag = true;
        }

        /// <summary>
        /// Forces a repaint of the container only when no form resize is in progress.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if(refresh_flag)
            {
                main_splitContainer.Refresh();
            }

            try
            {
                // When a panel has reached its minimum height, it is fixed in place so that later
                // form resizes change only the other panel.
                if (main_splitContainer.Panel1.Height == main_splitContainer.Panel1MinSize)
                {
                    // ミニマムをスプリッターの位置で強制的に保持する 
                    main_splitContainer.FixedPanel = FixedPanel.Panel1;
                }
                else if (main_splitContainer.Panel2.Height == main_splitContainer.Panel2MinSize)
                {
                    // ミニマムをスプリッターの位置で強制的に保持する 
                    main_splitContainer.FixedPanel = FixedPanel.Panel2;
                }
                else
                {
                    // If neither panel is at its minimum and nothing is fixed, the method returns
                    // early to skip a redundant assignment.
                    if (main_splitContainer.FixedPanel.Equals(FixedPanel.None))
                    {
                        return;
                    }
                    main_splitContainer.FixedPanel = FixedPanel.None;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Gives Render an event-handler signature so that designer events can be wired to it
        /// directly.
        /// </summary>
        private void Render(object sender, EventArgs e)
        {
            Render();
        }

        /// <summary>
        /// Central refresh point for every handler below. The non_update check lets batch edits
        /// (language switch, all-face buttons) suppress intermediate refreshes. FinishTokenUpdate,
        /// inherited from EffectConfigDialog, then updates the effect token from the dialog.
        /// </summary>
        private void Render()
        {
            if (non_update)
            {
                return;
            }

            FinishTokenUpdate();
        }


        /// <summary>
        /// Copies a numeric angle into its paired rotate control and refreshes. This is the only
        /// path by which an angle change reaches Render, because rotate_ValueChanged only writes
        /// back to the angle controls.
        /// </summary>
        private void axis_ValueChanged(object sender, EventArgs e)
        {
            if (sender.Equals(rotate_angle_1))
            {
                rotate_1.ValueDouble = (double)rotate_angle_1.Value;
                Render();
            }
            else if (sender.Equals(rotate_angle_2))
            {
                rotate_2.ValueDouble = (double)rotate_angle_2.Value;
                Render();
            }
            else if (sender.Equals(rotate_angle_3))
            {
                rotate_3.ValueDouble = (double)rotate_angle_3.Value;
                Render();
            }
        }

        /// <summary>
        /// Reverse direction of the pairing: the rotate control's value is normalised into 0 to 360
        /// before being written to the numeric angle. For example, -30 becomes 330 and 370 becomes
        /// 10.
        /// </summary>
        private void rotate_ValueChanged(object sender, EventArgs e)
        {
            if (sender.Equals(rotate_1))
            {
                decimal change_value = (decimal)((rotate_1.ValueDouble + 360.0) % 360.0);

                // The equality check breaks the feedback loop. Setting the angle raises
                // axis_ValueChanged, which sets ValueDouble and raises this handler again; on that
                // second pass the values already match and nothing is set.
                if (rotate_angle_1.Value != change_value)
                {
                    rotate_angle_1.Value = change_value;
                }
            }
            else if (sender.Equals(rotate_2))
            {
                decimal change_value = (decimal)((rotate_2.ValueDouble + 360.0) % 360.0);

                if (rotate_angle_2.Value != change_value)
                {
                    rotate_angle_2.Value = change_value;
                }
            }
            else if (sender.Equals(rotate_3))
            {
                decimal change_value = (decimal)((rotate_3.ValueDouble + 360.0) % 360.0);

                if (rotate_angle_3.Value != change_value)
                {
                    rotate_angle_3.Value = change_value;
                }
            }
        }

        /// <summary>
        /// Steps the axis chosen by the radio buttons by a fixed amount. A click from any other
        /// sender leaves add_value at 0, so the value is rewritten unchanged.
        /// </summary>
        private void axis_button_MouseClick(object sender, MouseEventArgs e)
        {
            int add_value = 0;

            if (sender.Equals(angle_plus_5))
            {
                add_value = 5;
            }
            else if (sender.Equals(angle_plus_15))
            {
                add_value = 15;
            }
            else if (sender.Equals(angle_plus_30))
            {
                add_value = 30;
            }
            else if (sender.Equals(angle_plus_45))
            {
                add_value = 45;
            }
            else if (sender.Equals(angle_plus_90))
            {
                add_value = 90;
            }
            else if (sender.Equals(angle_minus_5))
            {
                add_value = -5;
            }
            else if (sender.Equals(angle_minus_15))
            {
                add_value = -15;
            }
            else if (sender.Equals(angle_minus_30))
            {
                add_value = -30;
            }
            else if (sender.Equals(angle_minus_45))
            {
                add_value = -45;
            }
            else if (sender.Equals(angle_minus_90))
            {
                add_value = -90;
            }

            // Adding 360 before the modulo keeps the result in 0 to 359 for steps down to -90. For
            // example, 350+15 gives 725 % 360 = 5, and 10-30 gives 340. Only the first checked
            // axis is changed.
            if(axis1_change.Checked == true)
            {
                rotate_angle_1.Value = (360 + rotate_angle_1.Value + add_value) % 360;
            }
            else if (axis2_change.Checked)
            {
                rotate_angle_2.Value = (360 + rotate_angle_2.Value + add_value) % 360;
            }
            else if (axis3_change.Checked)
            {
                rotate_angle_3.Value = (360 + rotate_angle_3.Value + add_value) % 360;
            }
        }

        /// <summary>
        /// Zeroes the selected axis; the resulting ValueChanged goes through axis_ValueChanged,
        /// which refreshes.
        /// </summary>
        private void axis_zero_MouseClick(object sender, MouseEventArgs e)
        {
            if (axis1_change.Checked == true)
            {
                rotate_angle_1.Value = 0;
            }
            else if (axis2_change.Checked)
            {
                rotate_angle_2.Value = 0;
            }
            else if (axis3_change.Checked)
            {
                rotate_angle_3.Value = 0;
            }
        }

        /// <summary>
        /// The level only matters while anti-aliasing is switched on.
        /// </summary>
        private void aa_ValueChanged(object sender, EventArgs e)
        {
            if (aa_on.Checked == false)
            {
                return;
            }

            Render();
        }
        /// <summary>
        /// At level 0, turning anti-aliasing on or off gives the same output, so no refresh is
        /// needed.
        /// </summary>
        private void aa_on_CheckedChanged(object sender, EventArgs e)
        {
            if (aa_level.Value == 0)
            {
                ;
            }
            else
            {
                Render();
            }
        }

        private void light_point_ValueChanged(object sender, EventArgs e)
        {
            // A zero vector has no direction, so the light is reset to point along +Z. This call
            // then returns without rendering itself.
            if (light_x.Value == 0 && light_y.Value == 0 && light_z.Value == 0)
            {
                light_x.Value = 0;
                light_y.Value = 0;
                light_z.Value = 1;
                return;
            }

            // Light direction changes are ignored while lighting is off.
            if (lighting_on.Checked == false)
            {
                return;
            }
            else
            {
                Render();
            }
        }
        private void light_ValueChanged(object sender, EventArgs e)
        {
            if (lighting_on.Checked == false)
            {
                return;
            }
            else
            {
                Render();
            }
        }

        /// <summary>
        /// The highlight toggle has no effect while lighting is off.
        /// </summary>
        private void hilight_on_CheckedChanged(object sender, EventArgs e)
        {
            if (lighting_on.Checked == false)
            {
                return;
            }
            else
            {
                Render();
            }
        }

        /// <summary>
        /// Highlight values need both lighting and highlight to be on. This handler does not check
        /// which highlight model tab is selected.
        /// </summary>
        private void hilight_ValueChanged(object sender, EventArgs e)
        {
            if (lighting_on.Checked == false)
            {
                return;
            }

            if (hilight_on.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Phong parameters matter only while tab 0 of hilight_model is selected; this check does
        /// not look at lighting_on.
        /// </summary>
        private void phong_ValueChanged(object sender, EventArgs e)
        {
            if (hilight_model.SelectedIndex != 0)
            {
                return;
            }

            Render();
        }
        /// <summary>
        /// Blinn parameters matter only while tab 1 is selected.
        /// </summary>
        private void blinn_ValueChanged(object sender, EventArgs e)
        {
            if (hilight_model.SelectedIndex != 1)
            {
                return;
            }

            Render();
        }
        /// <summary>
        /// The alpha value matters only when transparency is enabled.
        /// </summary>
        private void bubble_alpha_ValueChanged(object sender, EventArgs e)
        {
            if (alpha_on.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Starts a pan drag with the left button; a second press during a drag is ignored.
        /// move_value2 holds the pan value at drag start, and m_pos holds the mouse anchor. Y is
        /// negated because screen Y grows downward.
        /// </summary>
        private void obj_move_panel_MouseDown(object sender, MouseEventArgs e)
        {
            if (move_down_on)
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            move_down_on = true;
            move_value.X = move_value2.X = (float)obj_move_x.Value;
            move_value.Y = move_value2.Y = -(float)obj_move_y.Value;
            m_pos.X = e.X;
            m_pos.Y = e.Y;
            obj_move.ImageIndex = 1;
        }

        private void obj_move_panel_MouseMove(object sender, MouseEventArgs e)
        {
            if (move_down_on == false)
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Each move is computed from the drag-start snapshot, not from the previous move, so
            // error does not build up over a long drag.
            float x = (e.X - m_pos.X);
            float y = (e.Y - m_pos.Y);

            // Every 150 pixels of mouse travel is 2.0 pan units. For example, a drag 75 px right
            // and 30 px down gives diff_x 1.0 and diff_y 0.4.
            float diff_x = (float)(2.0 * (x / 150.0));
            float diff_y = (float)(2.0 * (y / 150.0));

            move_value.X = move_value2.X + diff_x;
            move_value.Y = move_value2.Y + diff_y;

            decimal work_x = (decimal)(move_value.X);
            // Y is negated back, so dragging down lowers obj_move_y. Starting from obj_move_y 0.2,
            // a drag of 30 px down gives -0.2 + 0.4 = 0.2 internally, which is -0.2 on the
            // control.
            decimal work_y = -(decimal)(move_value.Y);

            // Results are clamped to each control's Minimum and Maximum, because setting a
            // NumericUpDown Value outside its range throws.
            if (work_x < obj_move_x.Minimum)
            {
                work_x = obj_move_x.Minimum;
                move_value.X = (float)work_x;
            }
            else if (work_x > obj_move_x.Maximum)
            {
                work_x = obj_move_x.Maximum;
                move_value.X = (float)work_x;
            }
            if (work_y < obj_move_y.Minimum)
            {
                work_y = obj_move_y.Minimum;
                move_value.Y = (float)work_y;
            }
            else if (work_y > obj_move_y.Maximum)
            {
                work_y = obj_move_y.Maximum;
                move_value.Y = (float)work_y;
            }

            set_move_img(x, y);

            // Values are assigned only when they change, so a still mouse does not raise
            // ValueChanged and refresh again.
            if (obj_move_x.Value != work_x)
            {
                obj_move_x.Value = work_x;
            }
            if (obj_move_y.Value != work_y)
            {
                obj_move_y.Value = work_y;
            }
        }

        //一応関数に 汎用性ないよ
        private void set_move_img(double x, double y)
        {
            double r0 = Math.Sqrt(x * x + y * y);

            if (r0 < 10.0)
            {
                obj_move.ImageIndex = 1;
                return;
            }

            // a0 is the angle as a fraction of a half turn: 0 is right, 0.5 is straight up or
            // down, and 1 is left.
            double a0 = Math.Acos(x / r0) / Math.PI;

            // Below the anchor (positive screen Y), the angle is mirrored into 1 to 2, so 0 to 2
            // covers the full circle.
            if (y > 0.0)
            {
                a0 = 1.0 + (1.0 - a0);
            }

            // The angle is rounded to the nearest of 8 sectors, with modulo 8 folding values near
            // a full turn back to 0. For example, straight up (x 0, y -20) gives 0.5*4+0.5 = 2.5,
            // which is sector 2. Down-right (20, 20) gives 1.75*4+0.5 = 7.5, which is sector 7.
            int ang_index = (int)(((a0 * 4.0) + 0.5) % 8.0);

            if (r0 > 25.0)
            {
                ang_index += 8;
            }

            int mov_index = ang_index + 2;

            // If the image list has no image at the computed index, image 1 is shown instead.
            if (mov_index >= obj_move.ImageList.Images.Count)
            {
                mov_index = 1;
            }

            obj_move.ImageIndex = mov_index;
        }

        /// <summary>
        /// Ends the drag on any button release and shows image 0.
        /// </summary>
        private void obj_move_panel_MouseUp(object sender, MouseEventArgs e)
        {
            move_down_on = false;
            obj_move.ImageIndex = 0;
        }

        private void sphere_map_ValueChanged(object sender, EventArgs e)
        {
            // The scale panel is enabled only for the fifth sphere mapping, the last of the five
            // items lang_Change fills in.
            sphere_tex_scale_panel.Enabled = (sphere_map.SelectedIndex == 4);

            Render();
        }

        private void cylinder_map_ValueChanged(object sender, EventArgs e)
        {

            // The same applies to the cylinder: only the last of its five mappings uses the scale
            // panel.
            cylinder_tex_scale_panel.Enabled = (cylinder_map.SelectedIndex == 4);
            Render();
        }

        /// <summary>
        /// Edge rounding affects the output only when at least one cylinder end is flat.
        /// </summary>
        private void cylinder_edge_round_ValueChanged(object sender, EventArgs e)
        {
            if (cylinder_top_style_flat.Checked == false &&
                cylinder_bottom_style_flat.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Checks all three faces while non_update is set, so any Render reached from their change
        /// events returns early. It then refreshes once.
        /// </summary>
        private void cylinder_all_face_Click(object sender, EventArgs e)
        {
            non_update = true;
            cylinder_face_top.Checked = true;
            cylinder_face_body.Checked = true;
            cylinder_face_bottom.Checked = true;
            non_update = false;
            Render();
        }

        /// <summary>
        /// The top scale matters only when the top face is shown with the ball style.
        /// </summary>
        private void cylinder_top_scale_ValueChanged(object sender, EventArgs e)
        {
            if (cylinder_face_top.Checked == false)
            {
                return;
            }

            if (cylinder_top_style_ball.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// The bottom scale matters only when the bottom face is shown with the ball style.
        /// </summary>
        private void cylinder_bottom_scale_ValueChanged(object sender, EventArgs e)
        {
            if (cylinder_face_bottom.Checked == false)
            {
                return;
            }

            if (cylinder_bottom_style_ball.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// The scale control is usable only for the ball style; the style change itself always
        /// refreshes.
        /// </summary>
        private void cylinder_top_style_Changed(object sender, EventArgs e)
        {
            cylinder_top_scale.Enabled = cylinder_top_style_ball.Checked;

            Render();
        }

        private void cylinder_bottom_style_Changed(object sender, EventArgs e)
        {
            cylinder_bottom_scale.Enabled = cylinder_bottom_style_ball.Checked;

            Render();
        }

        private void box_map_ValueChanged(object sender, EventArgs e)
        {
            // The texture panel is enabled only for index 10, the last of the eleven box mappings.
            box_tex_panel.Enabled = (box_map.SelectedIndex == 10);

            Render();
        }

        /// <summary>
        /// Checks all six box faces, with the intermediate refreshes suppressed, then refreshes
        /// once.
        /// </summary>
        private void box_all_face_Click(object sender, EventArgs e)
        {
            non_update = true;
            box_face_front.Checked = true;
            box_face_rear.Checked = true;
            box_face_top.Checked = true;
            box_face_bottom.Checked = true;
            box_face_left.Checked = true;
            box_face_right.Checked = true;
            non_update = false;
            Render();
        }

        /// <summary>
        /// Isotropic luster values apply only while the isotropic luster type is selected.
        /// </summary>
        private void blinn_eq_ValueChanged(object sender, EventArgs e)
        {
            if (lustertype_isotropy.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Anisotropic luster values apply only while the anisotropic type is selected.
        /// </summary>
        private void blinn_ne_ValueChanged(object sender, EventArgs e)
        {

            if (lustertype_anisotropy.Checked == false)
            {
                return;
            }

            Render();
        }

        /// <summary>
        /// Relabels every control from the JA or EN string table. non_update is held for the whole
        /// change so that events raised while texts and combo items are replaced cannot refresh.
        /// The finally block always restores it.
        /// </summary>
        private void lang_Change(string locale)
        {
            non_update = true;

            try
            {
                string re_lang_name;

                // 指定された言語がJA以外は全部EN
                if (locale.Equals("JA", StringComparison.OrdinalIgnoreCase) || locale.StartsWith("JA-", StringComparison.OrdinalIgnoreCase))
                {
                    re_lang_name = "JA";
                }
                else
                {
                    re_lang_name = "EN";
                }

                if (re_lang_name == "")
                {
                    return;
                }

                // The resource base name is built from the namespace the string tables are
                // embedded under. A missing resource throws on the first GetString and the catch
                // leaves the earlier language in place.
                ResourceManager rm = new ResourceManager(typeof(EffectPluginConfigDialog).Namespace + ".Resources." + re_lang_name, asm);

                if (rm == null)
                {
                    return;
                }

                // language_name changes only after the first lookup has succeeded. On a failure
                // before this point, the menu checks and label stay on the earlier language.
                lang_text = rm.GetString("Lang");
                language_name = re_lang_name;


                obj.TabPages[0].Text = rm.GetString("Obj_TabPage_0");
                obj.TabPages[1].Text = rm.GetString("Obj_TabPage_1");
                obj.TabPages[2].Text = rm.GetString("Obj_TabPage_2");

                sphere_scale_groupBox.Text = rm.GetString("Sphere_Size");
                sphere_scale_label.Text = rm.GetString("Sphere_Scaling");
                sphere_scale_w_label.Text = rm.GetString("Sphere_W");
                sphere_scale_d_label.Text = rm.GetString("Sphere_D");
                sphere_scale_h_label.Text = rm.GetString("Sphere_H");

                cylinder_scale_groupBox.Text = rm.GetString("Cylinder_Size");
                cylinder_scale_label.Text = rm.GetString("Cylinder_Scaling");
                cylinder_scale_w_label.Text = rm.GetString("Cylinder_W");
                cylinder_scale_d_label.Text = rm.GetString("Cylinder_D");
                cylinder_scale_h_label.Text = rm.GetString("Cylinder_H");

                box_scale_groupBox.Text = rm.GetString("Box_Size");
                box_scale_label.Text = rm.GetString("Box_Scaling");
                box_scale_w_label.Text = rm.GetString("Box_W");
                box_scale_d_label.Text = rm.GetString("Box_D");
                box_scale_h_label.Text = rm.GetString("Box_H");

                cylinder_end_label.Text = rm.GetString("Cylinder_End_Top_Bottom");
                cylinder_top_label.Text = rm.GetString("Cylinder_End_Top");
                cylinder_bottom_label.Text = rm.GetString("Cylinder_End_Bottom");
                cylinder_end_style_label.Text = rm.GetString("Cylinder_End_Style");
                cylinder_top_style_flat.Text = rm.GetString("Cylinder_End_Flat");
                cylinder_top_style_ball.Text = rm.GetString("Cylinder_End_Ball");
                cylinder_bottom_style_flat.Text = rm.GetString("Cylinder_End_Flat");
                cylinder_bottom_style_ball.Text = rm.GetString("Cylinder_End_Ball");
                cylinder_end_sphere_h_label.Text = rm.GetString("Cylinder_End_Height_Of_Ball");
                cylinder_face_top.Text = rm.GetString("Cylinder_Face_Top");
                cylinder_face_body.Text = rm.GetString("Cylinder_Face_Body");
                cylinder_face_bottom.Text = rm.GetString("Cylinder_Face_Bottom");

                box_face_front.Text = rm.GetString("Box_Face_Front");
                box_face_rear.Text = rm.GetString("Box_Face_Rear");
                box_face_top.Text = rm.GetString("Box_Face_Top");
                box_face_bottom.Text = rm.GetString("Box_Face_Bottom");
                box_face_left.Text = rm.GetString("Box_Face_Left");
                box_face_right.Text = rm.GetString("Box_Face_Right");

                cylinder_edge_label.Text = rm.GetString("Rounded_Edges");
                box_edge_label.Text = rm.GetString("Rounded_Edges");


                sphere_txt_map_groupBox.Text = rm.GetString("Texture_Map");
                cylinder_txt_map_groupBox.Text = rm.GetString("Texture_Map");
                box_txt_map_groupBox.Text = rm.GetString("Texture_Map");

                sphere_txt_scale_label.Text = rm.GetString("Texture_Scale");
                cylinder_txt_scale_label.Text = rm.GetString("Texture_Scale");
                box_txt_scale_label.Text = rm.GetString("Texture_Scale");

                sphere_txt_rotate_label.Text = rm.GetString("Texture_Rotate");
                cylinder_txt_rotate_label.Text = rm.GetString("Texture_Rotate");
                box_txt_rotate_label.Text = rm.GetString("Texture_Rotate");

                rotate_groupBox.Text = rm.GetString("Object_Rotation");
                axis1.Text = rm.GetString("Axis_1");
                axis2.Text = rm.GetString("Axis_2");
                axis3.Text = rm.GetString("Axis_3");
                axis1_change.Text = rm.GetString("Axis_1_Radio");
                axis2_change.Text = rm.GetString("Axis_2_Radio");
                axis3_change.Text = rm.GetString("Axis_3_Radio");

                obj_move_groupBox.Text = rm.GetString("Pan");
                move_x_label.Text = rm.GetString("Pan_X");
                move_y_label.Text = rm.GetString("Pan_Y");

                camera_groupBox.Text = rm.GetString("Projection");
                camera_label.Text = rm.GetString("Camera_Angle");

                aa_GroupBox.Text = rm.GetString("Anti_Alias");
                aa_level_label.Text = rm.GetString("AA_Level");

                alpha_groupBox.Text = rm.GetString("Transparency");
                alpha_label.Text = rm.GetString("Alpha_Channel");

                lighting_groupBox.Text = rm.GetString("Lighting");
                strength_of_lighting_label.Text = rm.GetString("Lighting_Strength");

                lighting_vector_groupBox.Text = rm.GetString("Lighting_Direction");
                lighting_color_groupBox.Text = rm.GetString("Lighting_Color");
                lambert_groupBox.Text = rm.GetString("Lambert");
                ambient_label.Text = rm.GetString("Ambient_Lighting");
                diffuse_label.Text = rm.GetString("Diffuse_Reflection_Rate");

                hilight_groupBox.Text = rm.GetString("Specular_Hilight");
                specular_label.Text = rm.GetString("Specular_Reflection_Rate");
                hilight_model.TabPages[0].Text = rm.GetString("Hilight_TabPage_0");
                hilight_model.TabPages[1].Text = rm.GetString("Hilight_TabPage_1");
                phong_size_label.Text = rm.GetString("Phong_Size");
                refractive_label.Text = rm.GetString("Refractive_Rate");

                luster_groupBox.Text = rm.GetString("Luster");
                isotropy_groupBox.Text = rm.GetString("Isotropy");
                lustertype_isotropy.Text = rm.GetString("Isotropy");
                anisotropy_groupBox.Text = rm.GetString("Anisotropy");
                lustertype_anisotropy.Text = rm.GetString("Anisotropy");

                cylinder_all_face.Text = rm.GetString("All_Face");
                box_all_face.Text = rm.GetString("All_Face");

                sphere_size_reset.Text = rm.GetString("Reset_Size");
                cylinder_size_reset.Text = rm.GetString("Reset_Size");
                box_size_reset.Text = rm.GetString("Reset_Size");
                rotation_reset.Text = rm.GetString("Reset_Rotation");
                position_reset.Text = rm.GetString("Reset_Position");

                light_v_reset.Text = rm.GetString("Reset_Light_Direction");
                light_c_reset.Text = rm.GetString("Reset_Light_Color");

                hilight_reaet.Text = rm.GetString("Reset_Hilight");

                reset_button.Text = rm.GetString("Reset_All");

                buttonOK.Text = rm.GetString("OK");
                buttonCancel.Text = rm.GetString("Cancel");


                status_lang.Text = rm.GetString("Lang");
                status_lang_jp.Text = rm.GetString("Japanese");
                status_lang_en.Text = rm.GetString("English");
                status_xml.Text = rm.GetString("XML");
                status_xml_all_save.Text = rm.GetString("Save");
                status_xml_load.Text = rm.GetString("Load");
                status_setting.Text = rm.GetString("Setting");
                default_save.Text = rm.GetString("Default_Set");
                default_delete.Text = rm.GetString("Default_Delete");
                status_win.Text = rm.GetString("WindowPositionSize");


                // BeginUpdate and EndUpdate bracket the item replacement so that each combo box
                // redraws once. Items are replaced by index, so each list must already hold 5, 5
                // and 11 entries.
                sphere_map.BeginUpdate();
                cylinder_map.BeginUpdate();
                box_map.BeginUpdate();

                sphere_map.Items[0] = rm.GetString("Sphere_Map_0");
                sphere_map.Items[1] = rm.GetString("Sphere_Map_1");
                sphere_map.Items[2] = rm.GetString("Sphere_Map_2");
                sphere_map.Items[3] = rm.GetString("Sphere_Map_3");
                sphere_map.Items[4] = rm.GetString("Sphere_Map_4");

                cylinder_map.Items[0] = rm.GetString("Cylinder_Map_0");
                cylinder_map.Items[1] = rm.GetString("Cylinder_Map_1");
                cylinder_map.Items[2] = rm.GetString("Cylinder_Map_2");
                cylinder_map.Items[3] = rm.GetString("Cylinder_Map_3");
                cylinder_map.Items[4] = rm.GetString("Cylinder_Map_4");

                box_map.Items[0] = rm.GetString("Box_Map_0");
                box_map.Items[1] = rm.GetString("Box_Map_1");
                box_map.Items[2] = rm.GetString("Box_Map_2");
                box_map.Items[3] = rm.GetString("Box_Map_3");
                box_map.Items[4] = rm.GetString("Box_Map_4");
                box_map.Items[5] = rm.GetString("Box_Map_5");
                box_map.Items[6] = rm.GetString("Box_Map_6");
                box_map.Items[7] = rm.GetString("Box_Map_7");
                box_map.Items[8] = rm.GetString("Box_Map_8");
                box_map.Items[9] = rm.GetString("Box_Map_9");
                box_map.Items[10] = rm.GetString("Box_Map_10");

                sphere_map.EndUpdate();
                cylinder_map.EndUpdate();
                box_map.EndUpdate();

                default_set_mes = rm.GetString("DefaultSetMessage");
                default_delete_mes = rm.GetString("DefaultDeleteMessage");

            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs on success and on failure. The two menu items act as a pair that
                // matches language_name, and the status label shows the language code in
                // parentheses after lang_text.
                status_lang_jp.Checked = language_name.Equals("JA", StringComparison.OrdinalIgnoreCase);
                status_lang_en.Checked = !status_lang_jp.Checked;
                non_update = false;
                status_lang.Text = lang_text + "(" + language_name + ")";
            }
        }



        /// <summary>
        /// Switches language only when the clicked item is not already checked; lang_Change sets
        /// both check marks itself.
        /// </summary>
        private void lang_ClickChanged(object sender, EventArgs e)
        {
            if (sender.Equals(status_lang_jp))
            {
                if (status_lang_jp.Checked == false)
                {
                    lang_Change("JA");
                }
            }
            else if (sender.Equals(status_lang_en))
            {
                if (status_lang_en.Checked == false)
                {
                    lang_Change("EN");
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// LoadXMLData returns null after it has already shown an error, so a failed load leaves
        /// the dialog's current values unchanged.
        /// </summary>
        private void load_button_Click(object sender, EventArgs e)
        {
            DialogResult result = load_dialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                Shap3DSettingData data = LoadXMLData(load_dialog.FileName);
                if (data == null) return;

                setXMLData(data);
            }
        }
        /// <summary>
        /// Serialises whatever getXMLData gathers from the current controls into the chosen file.
        /// </summary>
        private void save_button_Click(object sender, EventArgs e)
        {
            DialogResult result = save_dialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                SaveXMLData(save_dialog.FileName, getXMLData());
            }
        }

        /// <summary>
        /// XMLデータの読み込み
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private Shap3DSettingData LoadXMLData(string fileName)
        {
            // FileMode.Open throws for a missing file. That error, and malformed XML or a content
            // mismatch in Deserialize, all lead to the same error box and a null return.
            Shap3DSettingData data = null;
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Shap3DSettingData));
            System.IO.FileStream fs = null;
            System.Xml.XmlReader reader = null;
            try
            {
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                reader = System.Xml.XmlReader.Create(fs);
                // XMLファイルから、XmlSerializerによってインスタンスを
                // 作り出す
                data = (Shap3DSettingData)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error. Loading Shape3D data.  \n" + ex.Message,
                    this.Text, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // The reader is closed before the stream it wraps. Both are checked for null
                // because either creation step can be the one that threw.
                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return data;
        }

        /// <summary>
        /// XMLデータの保存
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        private void SaveXMLData(string fileName, Shap3DSettingData data)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Shap3DSettingData));
            System.IO.FileStream fs = null;
            System.Xml.XmlWriter writer = null;
            try
            {
                // Output is indented with four spaces so that the saved file can be read by a
                // person.
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("    ");
                // FileMode.Create replaces any existing file of that name.
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
                writer = System.Xml.XmlWriter.Create(fs, settings);
                serializer.Serialize(writer, data);   
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error. Saving Shape3D data.  \n" + ex.Message,
                    this.Text,System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
}
