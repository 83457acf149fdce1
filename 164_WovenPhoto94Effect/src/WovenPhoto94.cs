/*
 * Renders a woven-strip texture over the image as a configurable effect plugin for the Paint.NET
 * effect framework. Five integer properties are declared with ranges and labelled in the dialog.
 * OnSetRenderInfo copies them into instance fields before any OnRender call, and Render reads only
 * those fields. The image is split into square cells of strip width plus spacing, and alternate
 * cells in a checkerboard swap the x and y axes. Per-pixel shadow alphas on copies of the primary
 * and secondary colors are then blended over the source with a normal blend.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using PaintDotNet.ComponentModel;
using PaintDotNet.Threading;

[assembly: AssemblyTitle("Woven Photo")]
[assembly: AssemblyDescription("Woven Photo v1.94\nCreative commons Attribution 4.0 only license\nCopyright ©2017 by Jamie Sample (aka Thread Weaver)")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Thread Weaver")]
[assembly: AssemblyProduct(".94 Effects")]
[assembly: AssemblyCopyright("Copyright ©2017 by Jamie Sample (aka Thread Weaver)")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: PluginSupportInfo(typeof(WovenPhoto94Effect.PluginSupportInfo), DisplayName = "Woven Photo")]
[assembly: AssemblyVersion("1.94.6505.33087")]
[assembly: AssemblyFileVersion("1.94.6505.33087")]

namespace WovenPhoto94Effect
{
    /// <summary>
    /// Supplies plugin metadata by reading the assembly-level attributes declared above, so each
    /// getter needs its attribute to be present; a missing one gives an empty array, and indexing
    /// [0] then throws.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }
        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Woven Photo")]
    public class WovenPhoto94EffectPlugin
        : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Woven Photo";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads an embedded resource named wovenphoto.png, scoped to this type's
                // namespace; every access creates a new Bitmap.
                return new Bitmap(typeof(WovenPhoto94EffectPlugin), "wovenphoto.png");
            }
        }

        public static string SubmenuName
        {
        get
            {
                return "Texture";
            }
        }

        /// <summary>
        /// The same five keys index the property collection, the dialog labels and the token read
        /// in OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
        }

        public WovenPhoto94EffectPlugin()
            : base(StaticName, StaticIcon, WovenPhoto94EffectPlugin.SubmenuName, EffectFlags.Configurable)
        {
        }
        /// <summary>
        /// These defaults match the property defaults, and OnSetRenderInfo overwrites them before
        /// rendering.
        /// </summary>
        private int Amount1 = 120;
        private int Amount2 = 25;
        private int Amount3 = 20;
        private int Amount4 = 200;
        private int Amount5 = 200;

        private  UserBlendOp normalOp = new UserBlendOps.NormalBlendOp();
        private  UserBlendOp multiplyOp = new UserBlendOps.MultiplyBlendOp();
        private  UserBlendOp additiveOp = new UserBlendOps.AdditiveBlendOp();
        private  UserBlendOp colorburnOp = new UserBlendOps.ColorBurnBlendOp();    
        private  UserBlendOp colordodgeOp = new UserBlendOps.ColorDodgeBlendOp();    
        private  UserBlendOp reflectOp = new UserBlendOps.ReflectBlendOp();
        private  UserBlendOp glowOp = new UserBlendOps.GlowBlendOp();
        private  UserBlendOp overlayOp = new UserBlendOps.OverlayBlendOp();
        private  UserBlendOp differenceOp = new UserBlendOps.DifferenceBlendOp();    
        private  UserBlendOp negationOp = new UserBlendOps.NegationBlendOp();
        private  UserBlendOp lightenOp = new UserBlendOps.LightenBlendOp();
        private  UserBlendOp darkenOp = new UserBlendOps.DarkenBlendOp();
        private  UserBlendOp screenOp = new UserBlendOps.ScreenBlendOp();
        private  UserBlendOp xorOp = new UserBlendOps.XorBlendOp();


        protected override PropertyCollection OnCreatePropertyCollection()
        {

            List<Property> props = new List<Property>();
            // Strip width and spacing together form the cell size. Shadow thickness has a minimum
            // of 1 so verticalheight is never zero as a divisor, and both opacities stay within 1
            // to 255 so their byte casts keep the value.
            props.Add(new Int32Property(PropertyNames.Amount1, 120, 20, 2000));
            props.Add(new Int32Property(PropertyNames.Amount2, 25, 0, 100));
            props.Add(new Int32Property(PropertyNames.Amount3, 20, 1, 20));
            props.Add(new Int32Property(PropertyNames.Amount4, 200, 1, 255));
            props.Add(new Int32Property(PropertyNames.Amount5, 200, 1, 255));
            return new PropertyCollection(props);

        }
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Strip Width ಎ");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Spacing ຮ");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Shadow Thickness ෦" );
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Shadow Opacity ອ" );
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Spacing Opacity ຣ" );
 
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies the token into the fields Render reads, so every rectangle rendered
            // afterwards sees these values.
            Amount1 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value;
            Amount5 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount5)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        /// <summary>
        /// Sets the dialog title and the plain-text help content before handing the collection to
        /// the base class.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Woven Photo";

            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Woven Photo v1.94" + "\n" + "Copyright ©2017 by Jamie Sample (aka Thread Weaver)"+ "\n" + "All rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Each rectangle from startIndex through startIndex + length - 1 is rendered in turn
            // against the host's source and destination surfaces.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
            ColorBgra SecondaryColor = this.EnvironmentParameters.SecondaryColor;
            ColorBgra renderPixel;
            ColorBgra pixelA;
            ColorBgra pixelB;
            int basiclength = Amount1;    
            
            int thickness = Amount2;    
            
            int verticalheight = Amount3;   
            // Half the shadow thickness, by integer division. With thickness 1 this is 0, and
            // every branch that divides by it then has a condition that cannot hold, so no
            // division by zero occurs.
            int verticalthickness = verticalheight / 2;
            // Cell size is one strip plus one gap, e.g. 120 + 25 = 145. With spacing 0 the cell
            // equals the strip, so the gap branches below (offset above basiclength) never hold.
            int quad = basiclength + thickness;  
            int WF;
            int FW;
            int fabrictwis;
 
            int shadow = Amount4;          
            byte myweight = 0;

            // Cancellation is checked once per rectangle, not per row.
            if (base.IsCancelRequested) return;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    renderPixel = src[x, y];
                    // Both overlay colors start fully transparent for each pixel, and the branches
                    // below only set their alpha.
                    pixelA = PrimaryColor;
                    pixelA.A = 0;
                    pixelB = SecondaryColor;
                    pixelB.A = 0;

                    myweight = 0; //reset the weight value to ensure that if it isn't coded below it gets zero
                    
                    // Sum of the cell column and row, whose parity forms a checkerboard. E.g. with
                    // quad 145, pixel (150, 10) gives 1 + 0 = 1, which is odd, so the axes swap:
                    // WF = 10 and FW = 150 % 145 = 5.
                    fabrictwis = (int)(x / quad) + (int)(y / quad);
                    
                    // WF and FW are the pixel's offsets inside its cell, taken from x and y in
                    // even cells and swapped in odd ones. This rotates the pattern 90 degrees in
                    // alternating cells.
                    if (fabrictwis % 2 == 0) {
                     WF = x % quad;
                     FW = y % quad;
                    } else
                    {
                     WF = y % quad;
                        FW = x % quad;
                    
                    }
                    
                        // Secondary shadow fading from full opacity at FW 0, with the per-pixel
                        // step integer-divided first. E.g. opacity 200 and thickness 20 give a
                        // step of 200 / 10 = 20, so FW 3 yields 200 - 60 = 140. FW stays below
                        // verticalthickness, so the value never goes negative.
                        if (FW< verticalthickness )
                        {
                            pixelB.A = (byte)(shadow - (shadow / verticalthickness * (FW)));
                        }
                     // In the gap past the strip, this overwrites the previous value with a fade
                     // keyed on WF instead.
                     if (WF < verticalthickness && FW > basiclength )  
                     {                       
                          pixelB.A = (byte)(shadow - (shadow / verticalthickness * (WF)));
                     }
                    { 
                        // Each shadow below takes Math.Max with myweight, so where regions overlap
                        // the strongest wins and pixelA.A follows the running maximum. This one
                        // covers the last verticalheight - 1 offsets before the cell edge, e.g.
                        // quad 145, height 20, WF 140: 200 - 10 * 5 = 150.
                        if (WF > quad - verticalheight )   
                        {
                            myweight = Math.Max(myweight, (byte)(shadow - (shadow / verticalheight * (quad-WF))));
                            pixelA.A = myweight;
                        }
                       // Shadow inside the strip just before its edge, applied only in rows lying
                       // in the gap (FW past basiclength).
                       if (FW > basiclength && WF <= basiclength && WF > basiclength - verticalthickness)
                       {
                               myweight = Math.Max(myweight, (byte)(shadow - (shadow / verticalthickness * (basiclength-WF))));
                               pixelA.A = myweight;
                       }

                    // Shadow over the last verticalthickness offsets of the strip, e.g.
                    // basiclength 120, thickness 20, FW 118: 200 - 20 * 2 = 160.
                    if (FW <= basiclength && FW > basiclength - verticalthickness)
                        { 
                            myweight = Math.Max(myweight, (byte)(shadow - (shadow / verticalthickness * (basiclength-FW))));
                            pixelA.A = myweight;
                        }

                        if (FW > basiclength && FW < basiclength + verticalheight)
                        {
                            // Fades out as FW moves into the gap past the strip. With height 20,
                            // FW 121 gives 10 * 19 = 190 and FW 139 gives 10.
                            myweight = Math.Max(myweight, (byte)(shadow / verticalheight * (basiclength + verticalheight - FW)));
                            pixelA.A = myweight;
                        }
                }
                        // Where both offsets fall in the gap, the fixed spacing opacity replaces
                        // any shadow value computed above.
                        if (FW > basiclength && WF > basiclength)
                        {
                            pixelA.A = (byte)Amount5;
                        }
                    
                    // When both overlays are visible with alphas within 5 of each other, the
                    // secondary is cut to a quarter and blended first (A 150, B 148 gives B 37).
                    // Otherwise it is blended at a sixth only when it is stronger than the
                    // primary.
                    if (pixelA.A > 10 && pixelB.A > 10 && Math.Abs(pixelA.A - pixelB.A) < 5)
                    {
                        pixelB.A = (byte)(pixelB.A / 4);
                        renderPixel = normalOp.Apply(renderPixel, pixelB);
                    }
                    else if (pixelA.A < pixelB.A)
                    {
                        pixelB.A = (byte)(pixelB.A / 6);
                        renderPixel = normalOp.Apply(renderPixel, pixelB);
                    }

                    // The primary overlay is blended last, so where both apply it lies above the
                    // secondary one.
                    dst[x, y] = normalOp.Apply(renderPixel, pixelA);
                }
            }
        }
    }
}
