/*
 * Paint.NET effect whose only output happens in OnSetRenderInfo. It reads the Save flag from the
 * LesObjets token set by the Form1 dialog. When the flag is set, it replaces the destination
 * surface with a copy of CaptureImage.ImageFinal drawn at the top-left corner. Render is empty, so
 * no per-region drawing takes place.
 */
using Taltario.My.Resources;
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Taltario
{
	public class LesEffets : Effect
    {
        public static string StaticName
        {
            get
            {
                return "CreaLogoV1";
            }
        }

        public static Bitmap StaticIcon
        {
            get
            {
                return Resources.alea;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return "CreaTexte";
            }
        }

        /// <summary>
        /// Configurable makes the host offer the dialog from CreateConfigDialog, and SingleThreaded
        /// keeps rendering on one thread.
        /// </summary>
        public LesEffets() : base(LesEffets.StaticName, StaticIcon, LesEffets.StaticSubMenuName,
           EffectFlags.Configurable|EffectFlags.SingleThreaded)
        {
            this.dosave = false;
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new Form1();
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            PdnRegion selection = base.EnvironmentParameters.GetSelection(srcArgs.Bounds);
            Rectangle bounds = srcArgs.Bounds;
            // The cast throws InvalidCastException if the host passes a token of any other type.
            LesObjets lesObjets = (LesObjets)parameters;
            this.dosave = lesObjets.Save;
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
            if (this.dosave)
            {
                // Drawing from a copy lets it be disposed here without disposing the shared static
                // image.
                Bitmap bmp = new Bitmap(CaptureImage.ImageFinal);
                Graphics graphics = new RenderArgs(dstArgs.Surface).Graphics;
                // Clearing first leaves transparent any part of the surface that the image does
                // not cover.
                graphics.Clear(Color.Transparent);
                graphics.DrawImage(bmp, 0, 0);
                graphics.Dispose();
                bmp.Dispose();
            }
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs,
           Rectangle[] rois, int startIndex, int length)
        {
        }

        protected override void OnDispose(bool disposing)
        {
        }

        private bool dosave;
    }
}
