/*
 * Paint.NET effect that fills pixels whose alpha is at or below a threshold with the colour of the
 * nearest pixel whose alpha reaches that threshold, up to a maximum distance, optionally fading
 * the filled alpha with distance. OnSetRenderInfo copies the token into fields and derived values,
 * then InitializeRendering builds or reuses a nearest-pixel map kept in NearestPixels between
 * renders. OnRender hands each rectangle to Render, which only reads that map and those fields, so
 * setup must finish before rendering starts. The map is rebuilt only when the threshold changes,
 * the interior mode flips, or the needed region grows.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EdgeExpanderEffect.Properties;
using UtensilsPDN;
using EffectHelpMenu = UtensilsPDN;

namespace EdgeExpanderEffect {
    /// <summary>
    /// Registers the effect under the "Object" submenu with a configurable dialog.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Edge Expander")]
    public class EdgeExpanderEffectPlugin : PropertyBasedEffect {
        #region EffectInfo / Config UI

        public static string StaticName {
            get { return "Edge Expander"; }
        }

        public static Image StaticIcon {
            get { return Resources.Icon; }
        }

        public static string SubmenuName {
            get { return "Object"; }
        }

        public EdgeExpanderEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) {
        }

        public enum PropertyNames {
            OpacityThreshold,
            ForceOpaque,
            MaximumDistance,
            FadeRate,
            UseFullRange,
            LimitToSelection,
        }
        
        /// <summary>
        /// Sets ranges: distance 1 to 200 (default 50), fade rate 0 to 2 (default 0), and threshold
        /// 1 to 255 (default 255).
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection() {
            List<Property> props = new List<Property>();

            props.Add(new BooleanProperty(PropertyNames.UseFullRange, false));
            props.Add(new Int32Property(PropertyNames.MaximumDistance, 50, 1, MaximumDistanceRange));
            props.Add(new DoubleProperty(PropertyNames.FadeRate, 0, 0, 2));
            props.Add(new Int32Property(PropertyNames.OpacityThreshold, 255, 1, 255));
            props.Add(new BooleanProperty(PropertyNames.ForceOpaque, true));
            props.Add(new BooleanProperty(PropertyNames.LimitToSelection, false));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // With inverse set to false, Maximum Distance becomes read-only while Use Full Range
            // is checked, because the full range replaces the slider value.
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.MaximumDistance, PropertyNames.UseFullRange, false));
            
            return new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.OpacityThreshold, ControlInfoPropertyNames.DisplayName, "Opacity Threshold");
            configUI.SetPropertyControlValue(PropertyNames.MaximumDistance, ControlInfoPropertyNames.DisplayName, "Maximum Distance");
            
            configUI.SetPropertyControlValue(PropertyNames.FadeRate, ControlInfoPropertyNames.DisplayName, "Fade Rate");
            configUI.SetPropertyControlValue(PropertyNames.FadeRate,
                ControlInfoPropertyNames.SliderSmallChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.FadeRate,
                ControlInfoPropertyNames.SliderLargeChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.FadeRate,
                ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // An empty display name with a description makes the description the checkbox's own
            // label. The same pattern is used for the other two checkboxes below.
            configUI.SetPropertyControlValue(PropertyNames.UseFullRange, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.UseFullRange, ControlInfoPropertyNames.Description, "Use Full Distance Range");

            configUI.SetPropertyControlValue(PropertyNames.LimitToSelection, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.LimitToSelection, ControlInfoPropertyNames.Description, "Only Expand Edges Inside Selection");

            configUI.SetPropertyControlValue(PropertyNames.ForceOpaque, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.ForceOpaque, ControlInfoPropertyNames.Description, "Make Pixels Above Threshold Opaque");

            return configUI;
        }
        #endregion

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
            OpacityThreshold = newToken.GetProperty<Int32Property>(PropertyNames.OpacityThreshold).Value;
            
            FadeRate = newToken.GetProperty<DoubleProperty>(PropertyNames.FadeRate).Value;
            // A fade rate of exactly 0 turns fading off. Filled pixels then keep full strength at
            // every distance up to the maximum.
            doFade = (FadeRate != 0);
            // alphaAdj shapes the fade curve in Render. Rate 1 gives 0 and a linear fade, rate 2
            // gives 1 and a squared fade, and rates below 1 give negative values that bow the
            // curve upward.
            alphaAdj = FadeRate - 1;

            UseFullRange = newToken.GetProperty<BooleanProperty>(PropertyNames.UseFullRange).Value;
            LimitToSelection = newToken.GetProperty<BooleanProperty>(PropertyNames.LimitToSelection).Value;
            ForceOpaque = newToken.GetProperty<BooleanProperty>(PropertyNames.ForceOpaque).Value;
            
            if (UseFullRange) {
                int w = srcArgs.Width;
                int h = srcArgs.Height;
                // Adding 1 to the image diagonal means no pair of pixels can be farther apart than
                // the limit. For a 300×400 image the limit is 501, so the distance cutoff in
                // Render never triggers.
                MaximumDistance = Math.Sqrt((w * w) + (h * h)) + 1;
            } else {
                MaximumDistance = newToken.GetProperty<Int32Property>(PropertyNames.MaximumDistance).Value;
            }

            // The squared limit lets Render reject far pixels without a square root. The
            // reciprocal turns the fade's division into a multiplication.
            maxDistSq = MaximumDistance * MaximumDistance;
            distScale = 1 / MaximumDistance;

            InitializeRendering(dstArgs.Surface, srcArgs.Surface);

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private DistanceTransformation.NearestPixelTransform NearestPixels;
        private const int MaximumDistanceRange = 200;
        private bool recomputeDistances;
        private int prevOpacityThreshold = -1;
        private int selectionHeight = 0;

        private bool validImage = false;

        /// <summary>
        /// Works out the region the nearest-pixel map must cover, resizes the map only when the
        /// current one can't hold that region, and then recomputes distances if needed. validImage
        /// records whether the row pass succeeded.
        /// </summary>
        private void InitializeRendering(Surface dst, Surface src) {
            bool simpleSelection = true;
            Rectangle selBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            this.selectionHeight = selBounds.Height;

            // A selection covering the whole image counts as interior too, so the map is limited
            // to the selection bounds, which here equal the image.
            bool limitToInterior = LimitToSelection || ((selBounds.Width == src.Width) && (selBounds.Height == src.Height));

            Rectangle[] regionScans = null;

            if (LimitToSelection) {
                regionScans = EnvironmentParameters.GetSelection(src.Bounds).GetRegionScansInt();
                simpleSelection = (regionScans.Length == 1);
            }

            // Only the threshold affects which pixels are seeds. Changing the fade rate or
            // distance alone reuses the existing map.
            recomputeDistances = (OpacityThreshold != prevOpacityThreshold);

            int left, right, top, bottom;
            if (limitToInterior) {
                left = selBounds.Left;
                right = selBounds.Right;
                top = selBounds.Top;
                bottom = selBounds.Bottom;
            } else if (UseFullRange) {
                left = 0;
                right = src.Width;
                top = 0;
                bottom = src.Height;
            } else {
                // The margin is the slider's upper limit, not the current distance, so the region
                // doesn't change as the slider moves. For example, a selection left edge of 50
                // gives max(0, -150) = 0.
                left = Math.Max(0, selBounds.Left - MaximumDistanceRange);
                right = Math.Min(src.Width, selBounds.Right + MaximumDistanceRange);
                top = Math.Max(0, selBounds.Top - MaximumDistanceRange);
                bottom = Math.Min(src.Height, selBounds.Bottom + MaximumDistanceRange);
            }

            // The map is resized only if the mode flips or the new region reaches past a stored
            // edge. A smaller region is served by the larger map already held.
            if ((limitToInterior != prevLimitToInterior) || (this.left > left) || (this.right < right) || (this.top > top) || ((this.bottom < bottom))) {
                prevLimitToInterior = limitToInterior;
                this.left = left;
                this.right = right;
                this.top = top;
                this.bottom = bottom;
                recomputeDistances = true;

                if (NearestPixels == null) {
                    NearestPixels = new DistanceTransformation.NearestPixelTransform();
                }
                NearestPixels.Resize(left, top, right - left, bottom - top, false);
            }

            if (recomputeDistances) {
                prevOpacityThreshold = OpacityThreshold;

                if (simpleSelection) {
                    // Seeds are pixels whose alpha is at least the threshold. Render copies only
                    // pixels strictly above it, so a pixel at exactly the threshold is still
                    // filled from its nearest seed.
                    NearestPixels.Include((x, y) => { return src[x, y].A >= OpacityThreshold ? true : false; } );
                } else {
                    // Include a mask of all non-selected areas so that it doesn't do anything outside the selection.
                    NearestPixels.Exclude();

                    // Everything is excluded first, and seeds are added back only inside each scan
                    // rectangle. This keeps pixels outside a multi-part selection from acting as
                    // sources.
                    foreach (Rectangle regionScan in regionScans) {
                        NearestPixels.Include(regionScan.Left, regionScan.Top, regionScan.Width, regionScan.Height, (x, y) => { return src[x, y].A >= OpacityThreshold ? true : false; });
                    }
                }

                // Columns are transformed before rows, and the row pass is limited to the
                // selection's vertical span.
                NearestPixels.TransformColumns();
                validImage = NearestPixels.TransformRows(selBounds.Top, selBounds.Bottom);
            }

        }

        private bool UseFullRange = false;

        private int OpacityThreshold;
        private bool ForceOpaque;
        private double MaximumDistance = 0;
        private double FadeRate = 0;
        private bool LimitToSelection = false;
        private int left;
        private int right;
        private int top;
        private int bottom;
        private double maxDistSq;
        private double distScale;
        private double alphaAdj;
        private bool doFade;

        private bool prevLimitToInterior = false;

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;

            // Add help button to effect UI
            EffectHelpMenu.HelpMenu.EnableMenuIndirectUI(props, Resources.Help);

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #region Methods

        private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent) {
            HelpMenu helpMenu = new HelpMenu();
            helpMenu.ShowMenu(this, StaticName, StaticIcon, helpContent, 640);
        }
        #endregion

        /// <summary>
        /// Each rectangle from startIndex up to startIndex + length is rendered in turn.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i) {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        unsafe void Render(Surface dst, Surface src, Rectangle rect) {
            if (validImage) {

                ColorBgra pBg = EnvironmentParameters.PrimaryColor;
                ColorBgra sBg = EnvironmentParameters.SecondaryColor;

                for (int y = rect.Top; y < rect.Bottom; ++y) {
                    // Cancellation is checked once per row, so a cancel request takes effect after
                    // the current row finishes.
                    if (IsCancelRequested) {
                        return;
                    }

                    for (int x = rect.Left; x < rect.Right; ++x) {
                        ColorBgra c = src[x, y];

                        // Pixels above the threshold are copied unchanged except for the optional
                        // forced full alpha.
                        if (c.A > OpacityThreshold) {
                            if (ForceOpaque) {
                                c = c.NewAlpha(255);
                            }

                            dst[x, y] = c;
                            continue;
                        }

                        var closest = NearestPixels[x, y];
                        double x2 = x - closest.X;
                        double y2 = y - closest.Y;

                        double distSq = (x2 * x2) + (y2 * y2);

                        // Pixels beyond the maximum distance from any seed are cleared to
                        // transparent instead of filled.
                        if (distSq > maxDistSq) {
                            dst[x, y] = ColorBgra.Transparent;
                            continue;
                        }

                        double fadeScale;

                        if (doFade) {
                            // Linear falloff runs from 1 at the seed to 0 at the limit. With a
                            // limit of 50 and a distance of 25 the value is 0.5, and a rate of 2
                            // then bends it to 0.5 × (1 − 1 × 0.5) = 0.25.
                            fadeScale = distScale * (MaximumDistance - Math.Sqrt(distSq));
                            fadeScale = fadeScale * (1 - alphaAdj * (1 - fadeScale));
                        } else {
                            fadeScale = 1.0;
                        }

                        c = src[closest];
                        int a = ForceOpaque ? 255 : c.A;
                        // Scaling and adding 0.5 rounds to the nearest integer: 0.25 × 255 + 0.5 =
                        // 64.25, giving alpha 64. ClampToByte keeps results from curves that
                        // exceed 1 within 0 to 255.
                        c = c.NewAlpha(Int32Util.ClampToByte((int)(fadeScale * a + 0.5)));

                        dst[x, y] = c;
                    }
                }
            } else {
                // When the distance map couldn't be built, the whole rectangle is written as
                // transparent.
                dst.Clear(rect, ColorBgra.Transparent);
            }
        }
    }
}
