/*
 * Renders a stick figure onto the canvas as a configurable Paint.NET effect in the Render submenu.
 * When render info is set, a new bitmap the size of the selection is made. The figure from the
 * config token is drawn into it with the primary color and the chosen line width. The bitmap is
 * then copied into the destination surface at the selection's corner. Joint 0, with the first
 * connector's length as radius, forms the head circle, and the other connectors are straight lines
 * between joints.
 */
namespace Stickman
{
    using PaintDotNet;
    using PaintDotNet.Effects;
    using PaintDotNet.Rendering;
    using PaintDotNet.PropertySystem;

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;
    using System.Windows.Forms;

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "StickMan")]
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// Recreated on each OnSetRenderInfo call at the selection's size, and the previous bitmap
        /// is disposed first, so only one is held at a time.
        /// </summary>
        private Bitmap scratchsurface;

        public static string StaticName
        {
            get
            {
                return "StickMan";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Stickman.Properties.Resources.Icon1;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        public EffectPlugin()
            : base(EffectPlugin.StaticName, EffectPlugin.StaticImage, EffectPlugin.StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            var token = (EffectPluginConfigToken)parameters;
            // The integer bounds of the selection set the scratch bitmap's size, so a 200x100
            // selection gives a 200x100 bitmap.
            Rectangle selection = this.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();
            if (this.scratchsurface != null)
            {
                this.scratchsurface.Dispose();
            }
            this.scratchsurface = new Bitmap(selection.Width, selection.Height);

            // All drawing happens here, before the base call, using this token and the newly
            // created scratch bitmap.
            MyRender(dstArgs.Surface, srcArgs.Surface, token);

            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        private void MyRender(Surface dst, Surface src, EffectPluginConfigToken myTokens)
        {
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra copter = this.EnvironmentParameters.PrimaryColor;

            // Both lists must be non-empty because the head uses joint 0 and connector 0. If
            // either is empty nothing is drawn, and the blank scratch bitmap is still copied out.
            if (myTokens.t_JointList.Count > 0 && myTokens.t_BoneList.Count > 0)
            {
                using (Graphics g = Graphics.FromImage(scratchsurface))
                {
                    // Joints are in canvas coordinates; the scratch bitmap starts at the selection's corner.
                    g.TranslateTransform(-selection.X, -selection.Y);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen P1 = new Pen((Color)copter);
                    P1.Width = (myTokens.t_lineThickness);
                    P1.StartCap = LineCap.Round;
                    P1.EndCap = LineCap.Round;
                    using (P1)
                    {
                        // The first connector's length also serves as the head radius, so a first
                        // bone 10 pixels long gives a circle 20 pixels wide centred on joint 0.
                        float r = (float)(myTokens.t_BoneList[0].Length);
                        try
                        {
                            g.DrawEllipse(P1,
                                (myTokens.t_JointList[0].loc.X) - r, (myTokens.t_JointList[0].loc.Y) - r,
                                r * 2.0f, r * 2.0f);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error rendering head circle.\n\n @ X: " +
                                (myTokens.t_JointList[0].loc.X).ToString() + "  Y: " +
                                (myTokens.t_JointList[0].loc.Y).ToString() + ", Radius: " + r.ToString() +
                                "\n\n" + ex.Message + ex.ToString());
                        }
                        // Starts at 1 because connector 0 is drawn as the head circle. A line that
                        // fails is reported, and the loop goes on to the next connector.
                        for (int i = 1; i < myTokens.t_BoneList.Count; ++i)
                        {
                            try
                            {
                                g.DrawLine(P1, myTokens.t_JointList[myTokens.t_BoneList[i].From].loc,
                                    myTokens.t_JointList[myTokens.t_BoneList[i].To].loc);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error rendering connector.\n\nFrom: " +
                                    (myTokens.t_BoneList[i].From).ToString() + ", To: " +
                                    (myTokens.t_BoneList[i].To).ToString() +
                                    "\n\n" + ex.Message + ex.ToString());
                            }
                        }
                    }
                }
            }
            // Copies the whole scratch image into dst starting at the selection's top-left corner.
            using (Surface scratch = Surface.CopyFromBitmap(scratchsurface))
            {
                // The scratch image is the selection's size, so this fills exactly the selected
                // bounds of dst.
                dst.CopySurface(scratch, selection.Location);
            }
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startindex, int length)
        {
        }
    }
}
