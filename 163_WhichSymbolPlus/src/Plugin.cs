using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.Effects;

// This is an effect plugin for Paint.NET.
//
// This reads the primary color for text color
// as well as the selection bounds. 


namespace WhichSymbolPlus
{
    // Support information (display name, author, version) for this effect
    [PluginSupportInfo(typeof (PluginSupportInfo), DisplayName = "WhichSymbolPlus")]
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// Name of this effect.
        /// </summary>
        public static string StaticName
        {
            get { return "WhichSymbolPlus"; }
        }

        /// <summary>
        /// Image for this plugin, taken from the resources.
        /// </summary>
        public static Bitmap StaticImage
        {
            get { return Properties.Resources.Icon; }
        }

        /// <summary>
        /// Submenu name this plugin appears in 
        /// </summary>
        public static string StaticSubMenuName
        {
            get { return SubmenuNames.Render; }
        }

        /// <summary>
        /// (Required) Calls the base Effect Construstor with 4 parameters.
        /// </summary>
        public EffectPlugin() : base(StaticName, StaticImage, StaticSubMenuName,
            EffectFlags.Configurable)
        {
        }

        // Creates and returns the class responsible for storing/managing effect parameters.
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectDialog();
        }

        /// <summary>
        /// Uses primary color to give text color.
        /// </summary>
        public override void Render(EffectConfigToken parameters,
            RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            // The cast only works with tokens made by EffectDialog; any other token type throws
            // InvalidCastException here.
            var token = (FrameConfigToken) parameters;

            for (var i = startIndex; i < startIndex + length; i++)
            {
                var roi = rois[i];

                // These are the bounds of the whole selection, not of this tile, so every tile
                // draws the symbol at the same origin. The clip below keeps each tile's share, and
                // the shares join into one symbol.
                var bounds = EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();



                // Drawing goes onto the destination surface, over the pixels copied in below.
                var renderArgs = new RenderArgs(dstArgs.Surface);
                var graphics = renderArgs.Graphics;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // Limits the drawing to this tile so it never paints pixels that belong to other
                // tiles.
                graphics.Clip = new Region(roi);

                var c = EnvironmentParameters.PrimaryColor;
                // Converts the primary colour into a System.Drawing colour, keeping its alpha so a
                // translucent primary colour gives a translucent symbol.
                var textBrush = new SolidBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
              
                // With no unit given, the size is in points.
                Font f = new Font (token.FontFamily,(float)token.FontSize);

                // The copy must come before DrawString, or it would overwrite the symbol in this
                // tile.
                for (var y = roi.Top; y < roi.Bottom; y++)
                {
                    for (var x = roi.Left; x < roi.Right; x++)
                    {
                        dstArgs.Surface[x, y] = srcArgs.Surface[x, y];
                    }
                }

                // Text edges follow TextRenderingHint, not SmoothingMode, so this switch controls
                // the symbol's smoothing.
                if (token.Anti == true )
                {
                   
                    graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                }
                else
                {
                    graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                }

                graphics.DrawString(token.Symbol, f , textBrush, (float)bounds.Left, (float)bounds.Top);
                renderArgs.Dispose();




            }
        }
    }

    /// <summary>
    /// Holds the dialog settings passed to Render. Clone must copy every field, or changes in the
    /// dialog are lost.
    /// </summary>
    internal class FrameConfigToken : EffectConfigToken
    {
        public int FontSize;
        public string FontFamily;
        public string Symbol;
        public bool Anti;


        public FrameConfigToken()
        {
            // Defaults for a fresh dialog.
            FontSize = 150;
            FontFamily = "Webdings";
            Symbol = "c";
                      
            Anti = true;
        }



        /// <summary>
        /// A field-by-field copy is enough because strings are immutable.
        /// </summary>
        public FrameConfigToken(FrameConfigToken copyMe)
        {
            FontSize = copyMe.FontSize;
            FontFamily = copyMe.FontFamily;
            Symbol = copyMe.Symbol;
            
            Anti = copyMe.Anti;
        }


        

        public override object Clone()
        {
            return new FrameConfigToken(this);
        }
    }
}
