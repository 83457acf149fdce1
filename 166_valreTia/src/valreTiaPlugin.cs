/*
 * A Paint.NET effect that applies one of eighteen fixed 5×5 convolution kernels, chosen from a
 * list in the effect dialog, to the image. OnCreatePropertyCollection and OnCreateConfigUI build a
 * single choice property and label its values. OnSetRenderInfo copies the chosen enum index into
 * the Amount1 field, and OnRender hands each region of interest to Render. Render fills the kernel
 * for that index and takes a weighted sum of each pixel's neighbours, with coordinates clamped to
 * the selection's bounding rectangle. It divides the sum by the kernel total plus a bias, adds an
 * offset and clamps each channel to a byte.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;

namespace valreTia
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "galvorix")]
    public class valreTiaPlugin
        : PropertyBasedEffect
    {
        /// <summary>
        /// Passed to the base constructor, so it becomes the effect's menu and dialog name.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Основные размытия (Privavex)";
            }
        }

        /// <summary>
        /// Loads an embedded resource whose name is resolved relative to the valreTiaPlugin type's
        /// namespace. If the resource is renamed or moved, the Bitmap constructor throws. Each call
        /// creates a new Bitmap.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(valreTiaPlugin), "ico_blur.png");
            }
        }

        /// <summary>
        /// Keys the single property. OnCreatePropertyCollection, OnCreateConfigUI and
        /// OnSetRenderInfo must all use the same member.
        /// </summary>
        public enum PropertyNames
        {
            Amount1
        }

        /// <summary>
        /// Members take the values 0 to 17 in declaration order, and Render selects a kernel by
        /// that number. So Amount1OptionN runs the branch where Amount1 equals N − 1, and
        /// reordering or inserting members would shift every filter.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
            Amount1Option3,
            Amount1Option4,
            Amount1Option5,
            Amount1Option6,
            Amount1Option7,
            Amount1Option8,
            Amount1Option9,
            Amount1Option10,
            Amount1Option11,
            Amount1Option12,
            Amount1Option13,
            Amount1Option14,
            Amount1Option15,
            Amount1Option16,
            Amount1Option17,
            Amount1Option18
        }

        /// <summary>
        /// Enum index of the chosen filter, written by OnSetRenderInfo and read by Render for every
        /// pixel. The property's own default is index 0, so this initial 3 is replaced once a token
        /// is applied.
        /// </summary>
        byte Amount1 = 3;

        /// <summary>
        /// Places the effect in the Blurs submenu. EffectFlags.Configurable makes it open the
        /// dialog built by OnCreateConfigUI.
        /// </summary>
        public valreTiaPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Blurs, EffectFlags.Configurable)
        {
        }


        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Creates a drop-down list with one entry per Amount1Options member, starting at
            // Amount1Option1, which is index 0.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            // The collection holds just this one property, which OnSetRenderInfo later reads back
            // by the same name.
            return new PropertyCollection(props);
        }


        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default layout for the collection, so only the caption and the value
            // labels need setting afterwards.
            ControlInfo configui = CreateDefaultConfigUI(props);

            configui.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Тип смягчения");
            // FindControlForPropertyName returns the list control whose per-value labels are set
            // below.
            PropertyControlInfo Amount1PropertyControl = configui.FindControlForPropertyName(PropertyNames.Amount1);
            // Labels are assigned per enum member, so their order here does not matter. Each one
            // is the text shown for the kernel at that member's index in Render.
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option1, "Смягчение smooth");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option2, "Смягчение soften");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option3, "Смягчение blur");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option4, "Размытие Гаусса");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option5, "Заострение 1");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option6, "Заострение 2");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option7, "Заострение 3");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option8, "Заострение 4");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option9, "Заострение 5");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option10, "выделение краев 1");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option11, "выделение краев 2");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option12, "выделение краев 3");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option13, "рельефность 1");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option14, "рельефность 2");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option15, "рельефность 3");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option16, "рельефность 4");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option17, "Диагональное разбиение");
            Amount1PropertyControl.SetValueDisplayName(Amount1Options.Amount1Option18, "Горизонтальное размытие");


            return configui;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The list property's Value is the boxed enum member, and unboxing it as int gives its
            // index, 0 to 17, which fits in a byte. It is kept in a field because Render reads it
            // for every rectangle.
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContent].Value = @"http://plugins.example - Основные размытия - 1.0";
            // Called after the help text is set, so the window properties passed on already carry
            // it.
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Renders rois[startIndex] through rois[startIndex + length − 1]. Each rectangle is
        /// independent, because Render only reads from src and only writes dst pixels inside its
        /// own rectangle.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // With length 0 the loop below would not run either, so this is only an early exit.
            if (length == 0)
                return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // DstArgs and SrcArgs come from the base class and are the same for every
                // rectangle. Only the region passed to Render changes.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Rebuilds the 5×5 kernel for Amount1 on every call, then convolves each pixel of rect. It
        /// reads source pixels around it and writes only inside rect.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Bounding rectangle of the selection. Neighbour coordinates are clamped into it, so
            // the kernel never reads pixels outside it. With a non-rectangular selection it can
            // still read unselected pixels that lie inside this rectangle.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            ColorBgra CurrentPixel;
            // Kernel radius. The loops span offsets −2 to +2, giving (2·2+1)² = 25 weights, which
            // is also the size value the alpha test compares with.
            int RANGE = 2;

            //fill the mask values

            int z = 0;
            // z is added to every channel after division. It is 128 only for the emboss kernels at
            // indexes 14 and 15, so a flat area becomes mid-grey instead of 0. z2 seeds the
            // divisor: kernels whose weights sum to 0 set it to 1, making size 1 instead of 0, so
            // the size guard below lets their result through.
            int z2 = 0;

            // Entries start at 0, so any weight a branch leaves unset contributes nothing. Mask[i,
            // j] weights the pixel at horizontal offset i − 2 and vertical offset j − 2, so the
            // first index picks the column and the second the row.
            int[,] Mask = new int[RANGE * 2 + 1, RANGE * 2 + 1];



            //blur
            if (Amount1 == 0)
            {
                // At most one of the following eighteen branches runs, whether it is joined by
                // else if or stands alone, because each tests a distinct value. This one is a 3×3
                // kernel with weights 1, 3 and 9 summing to 25. A flat region of 100 gives 2500 /
                // 25 = 100, so uniform colours are kept and only detail is smoothed.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 1;
                Mask[1, 2] = 3;
                Mask[1, 3] = 1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 3;
                Mask[2, 2] = 9;
                Mask[2, 3] = 3;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 1;
                Mask[3, 2] = 3;
                Mask[3, 3] = 1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //smoothen+
            else if (Amount1 == 1)
            {
                // Plain average of all 25 neighbours with divisor 25. Because size is 25, alpha is
                // averaged as well.
                Mask[0, 0] = 1;
                Mask[0, 1] = 1;
                Mask[0, 2] = 1;
                Mask[0, 3] = 1;
                Mask[0, 4] = 1;
                Mask[1, 0] = 1;
                Mask[1, 1] = 1;
                Mask[1, 2] = 1;
                Mask[1, 3] = 1;
                Mask[1, 4] = 1;
                Mask[2, 0] = 1;
                Mask[2, 1] = 1;
                Mask[2, 2] = 1;
                Mask[2, 3] = 1;
                Mask[2, 4] = 1;
                Mask[3, 0] = 1;
                Mask[3, 1] = 1;
                Mask[3, 2] = 1;
                Mask[3, 3] = 1;
                Mask[3, 4] = 1;
                Mask[4, 0] = 1;
                Mask[4, 1] = 1;
                Mask[4, 2] = 1;
                Mask[4, 3] = 1;
                Mask[4, 4] = 1;
            }

            //smoothen_more

            else if (Amount1 == 2)
            {
                // Weights total 158 with 90 at the centre, so the centre supplies 90/158, about
                // 57%, of the result. This smooths less than index 0.
                Mask[0, 0] = 0;
                Mask[0, 1] = 1;
                Mask[0, 2] = 2;
                Mask[0, 3] = 1;
                Mask[0, 4] = 0;
                Mask[1, 0] = 1;
                Mask[1, 1] = 3;
                Mask[1, 2] = 10;
                Mask[1, 3] = 3;
                Mask[1, 4] = 1;
                Mask[2, 0] = 2;
                Mask[2, 1] = 10;
                Mask[2, 2] = 90;
                Mask[2, 3] = 10;
                Mask[2, 4] = 2;
                Mask[3, 0] = 1;
                Mask[3, 1] = 3;
                Mask[3, 2] = 10;
                Mask[3, 3] = 3;
                Mask[3, 4] = 1;
                Mask[4, 0] = 0;
                Mask[4, 1] = 1;
                Mask[4, 2] = 2;
                Mask[4, 3] = 1;
                Mask[4, 4] = 0;
            }

            //SOFTEN

            if (Amount1 == 3)
            {
                // A 1-2-1 kernel in each direction summing to 16, so a flat 100 gives 1600 / 16 =
                // 100. Size is not 25, so alpha keeps the source value.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 1;
                Mask[1, 2] = 2;
                Mask[1, 3] = 1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 2;
                Mask[2, 2] = 4;
                Mask[2, 3] = 2;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 1;
                Mask[3, 2] = 2;
                Mask[3, 3] = 1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //sharpen

            if (Amount1 == 4)
            {
                // Centre 41 minus a ring summing to 16 gives 25. A pixel of 120 surrounded by 100s
                // gives (41·120 − 16·100) / 25 = (4920 − 1600) / 25 = 132, which moves it further
                // from its neighbours.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -1;
                Mask[1, 2] = -3;
                Mask[1, 3] = -1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = -3;
                Mask[2, 2] = 41;
                Mask[2, 3] = -3;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = -1;
                Mask[3, 2] = -3;
                Mask[3, 3] = -1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //sharpen

            if (Amount1 == 5)
            {
                // Centre 49 against 24 weights of −1 sums to 25. It reaches the outer ring as
                // well, where index 4 stops at offset 1.
                Mask[0, 0] = -1;
                Mask[0, 1] = -1;
                Mask[0, 2] = -1;
                Mask[0, 3] = -1;
                Mask[0, 4] = -1;
                Mask[1, 0] = -1;
                Mask[1, 1] = -1;
                Mask[1, 2] = -1;
                Mask[1, 3] = -1;
                Mask[1, 4] = -1;
                Mask[2, 0] = -1;
                Mask[2, 1] = -1;
                Mask[2, 2] = 49;
                Mask[2, 3] = -1;
                Mask[2, 4] = -1;
                Mask[3, 0] = -1;
                Mask[3, 1] = -1;
                Mask[3, 2] = -1;
                Mask[3, 3] = -1;
                Mask[3, 4] = -1;
                Mask[4, 0] = -1;
                Mask[4, 1] = -1;
                Mask[4, 2] = -1;
                Mask[4, 3] = -1;
                Mask[4, 4] = -1;
            }

            //SHARPEN

            if (Amount1 == 6)
            {
                // Not symmetric: the pixel directly above the centre weighs −1 while the one below
                // weighs 4, the rest of the inner ring mixes 3s and 4s, and the outer ring is all
                // −1. Weights sum to 21, so a flat area keeps its value.
                Mask[0, 0] = -1;
                Mask[0, 1] = -1;
                Mask[0, 2] = -1;
                Mask[0, 3] = -1;
                Mask[0, 4] = -1;
                Mask[1, 0] = -1;
                Mask[1, 1] = 3;
                Mask[1, 2] = 4;
                Mask[1, 3] = 3;
                Mask[1, 4] = -1;
                Mask[2, 0] = -1;
                Mask[2, 1] = -1;
                Mask[2, 2] = 13;
                Mask[2, 3] = 4;
                Mask[2, 4] = -1;
                Mask[3, 0] = -1;
                Mask[3, 1] = 4;
                Mask[3, 2] = 4;
                Mask[3, 3] = 3;
                Mask[3, 4] = -1;
                Mask[4, 0] = -1;
                Mask[4, 1] = -1;
                Mask[4, 2] = -1;
                Mask[4, 3] = -1;
                Mask[4, 4] = -1;
            }

            //sharpen

            if (Amount1 == 7)
            {
                // Centre 8 minus eight neighbours sums to 0, and z2 = 1 makes size 1, so the raw
                // difference is stored. A flat area gives 0 (black), and a pixel 10 above its
                // neighbours gives 80.
                z2 = 1;

                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -1;
                Mask[1, 2] = -1;
                Mask[1, 3] = -1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = -1;
                Mask[2, 2] = 8;
                Mask[2, 3] = -1;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = -1;
                Mask[3, 2] = -1;
                Mask[3, 3] = -1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //sharpen

            if (Amount1 == 8)
            {
                // Weights sum to 1 (5 − 8 + 4), so the sum is used undivided. A flat area keeps
                // its value, while a lone bright pixel is multiplied by 5 before clamping.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 1;
                Mask[1, 2] = -2;
                Mask[1, 3] = 1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = -2;
                Mask[2, 2] = 5;
                Mask[2, 3] = -2;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 1;
                Mask[3, 2] = -2;
                Mask[3, 3] = 1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //sharpen

            if (Amount1 == 9)
            {
                // Centre 9 minus eight neighbours sums to 1. A pixel of 110 among 100s gives 990 −
                // 800 = 190.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -1;
                Mask[1, 2] = -1;
                Mask[1, 3] = -1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = -1;
                Mask[2, 2] = 9;
                Mask[2, 3] = -1;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = -1;
                Mask[3, 2] = -1;
                Mask[3, 3] = -1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //edge_enhance

            if (Amount1 == 10)
            {
                // The column left of the pixel weighs −1 and the column right of it +1, with the
                // centre column 0, summing to 0. With z2 the divisor is 1, so each channel becomes
                // right minus left, and flat areas go to 0.
                z2 = 1;

                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -1;
                Mask[1, 2] = -1;
                Mask[1, 3] = -1;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = 0;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 1;
                Mask[3, 2] = 1;
                Mask[3, 3] = 1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //edge_enhance

            if (Amount1 == 11)
            {
                // Upper-left −5, centre 1 and lower-right 5 sum to 1. The result is the centre
                // plus 5 × (lower-right − upper-left), so a flat area is unchanged.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -5;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = 1;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = 5;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //edge_enhance

            if (Amount1 == 12)
            {
                // Weights sum to 1. The upper-left side weighs −2, −1 and −1 and the lower-right
                // side 1, 1 and 2, so a gradient along that diagonal is added to the centre value.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -2;
                Mask[1, 2] = -1;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = -1;
                Mask[2, 2] = 1;
                Mask[2, 3] = 1;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 1;
                Mask[3, 3] = 2;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //raised_more

            if (Amount1 == 13)
            {
                // Upper-left −2, centre 1 and lower-right 2 sum to 1. A centre of 100 with 90 at
                // upper-left and 110 at lower-right gives 100 + 2·(110 − 90) = 140.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = -2;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = 1;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = 2;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //emboss more

            if (Amount1 == 14)
            {
                // Centre 1 and lower-right −1 sum to 0, so with z2 and z each channel becomes
                // centre − lower-right + 128. Flat gives 128, and 150 against 100 gives 178.
                z2 = 1;
                z = 128;

                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 0;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = 1;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = -1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            //emboss

            if (Amount1 == 15)
            {
                // Upper-left 2, centre −1 and lower-right −1 sum to 0. With z2 and z the output is
                // 2·upper-left − centre − lower-right + 128, so flat areas become 128.
                z2 = 1;
                z = 128;

                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 2;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = -1;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = -1;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }


            //x3_unfocus

            if (Amount1 == 16)
            {
                // Only the four corners at offsets (±2, ±2) weigh 1, so size is 4. The result is
                // the average of those four pixels, and the centre itself is ignored.
                Mask[0, 0] = 1;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 1;
                Mask[1, 0] = 0;
                Mask[1, 1] = 0;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 0;
                Mask[2, 1] = 0;
                Mask[2, 2] = 0;
                Mask[2, 3] = 0;
                Mask[2, 4] = 0;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = 0;
                Mask[3, 4] = 0;
                Mask[4, 0] = 1;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 1;
            }

            //x3_oralnorazP

            if (Amount1 == 17)
            {
                // Uses the column through the pixel, with weights 2 to 6 running from y − 2 down
                // to y + 2 and summing to 20. Lower pixels count more, and a flat 100 gives 2000 /
                // 20 = 100.
                Mask[0, 0] = 0;
                Mask[0, 1] = 0;
                Mask[0, 2] = 0;
                Mask[0, 3] = 0;
                Mask[0, 4] = 0;
                Mask[1, 0] = 0;
                Mask[1, 1] = 0;
                Mask[1, 2] = 0;
                Mask[1, 3] = 0;
                Mask[1, 4] = 0;
                Mask[2, 0] = 2;
                Mask[2, 1] = 3;
                Mask[2, 2] = 4;
                Mask[2, 3] = 5;
                Mask[2, 4] = 6;
                Mask[3, 0] = 0;
                Mask[3, 1] = 0;
                Mask[3, 2] = 0;
                Mask[3, 3] = 0;
                Mask[3, 4] = 0;
                Mask[4, 0] = 0;
                Mask[4, 1] = 0;
                Mask[4, 2] = 0;
                Mask[4, 3] = 0;
                Mask[4, 4] = 0;
            }

            // Inclusive last column and row of the selection bounds, since Rectangle.Right and
            // Bottom lie one past the edge.
            int sright = selection.Right - 1;
            int sbottom = selection.Bottom - 1;
            int sleft = selection.Left;
            int stop = selection.Top;


            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x2 = rect.Left; x2 < rect.Right; x2++)
                {
                    // Starts as the source pixel, so alpha is kept unless size is 25. When size is
                    // not positive, every channel is copied unchanged.
                    CurrentPixel = src[x2, y];

                    int r = 0;
                    int v = 0;
                    int b = 0;
                    int a = 0;
                    // Restarts at z2 for each pixel and ends as z2 plus the sum of all 25 weights,
                    // which is the divisor used below.
                    int size = z2;
                    for (int i = 0; i <= RANGE * 2; i++)
                    {
                        for (int j = 0; j <= RANGE * 2; j++)
                        {

                            // Neighbours outside the selection bounds are pulled to the nearest
                            // edge. At x = sleft, offsets −2 and −1 both read column sleft, so
                            // edge pixels are counted more than once.
                            int n = x2 - RANGE + i;
                            int m = y - RANGE + j;
                            if (n < sleft) n = sleft;
                            if (n > sright) n = sright;
                            if (m < stop) m = stop;
                            if (m > sbottom) m = sbottom;

                            // Sums are int, and negative weights can make them negative. The
                            // largest magnitude, 158·255 for index 2, is far below overflow.
                            r += Mask[i, j] * src[n, m].R;
                            v += Mask[i, j] * src[n, m].G;
                            b += Mask[i, j] * src[n, m].B;
                            a += Mask[i, j] * src[n, m].A;

                            size = size + Mask[i, j];
                        }

                    }


                    // With the kernels above, size is at least 1 for indexes 0 to 17, so this
                    // branch runs. For any other Amount1 no branch fills Mask, size stays 0 and
                    // the source pixel is copied unchanged.
                    if (size > 0)
                    {
                        // Integer division truncates toward zero before z is added, then the value
                        // is clamped to 0–255. For index 7 a sum of −40 stores 0, and for index 14
                        // a difference of −200 gives −72 and also stores 0.
                        CurrentPixel.R = Int32Util.ClampToByte((int)(((r / size)) + z));
                        CurrentPixel.G = Int32Util.ClampToByte((int)(((v / size)) + z));
                        CurrentPixel.B = Int32Util.ClampToByte((int)(((b / size)) + z));
                        // Alpha is rewritten only when size equals 25. With the masks above that
                        // happens only at indexes 0, 1, 4 and 5. For every other filter alpha is copied
                        // from the source pixel.
                        if (size == (RANGE * 2 + 1) * (RANGE * 2 + 1)) CurrentPixel.A = Int32Util.ClampToByte((int)(((a / size)) + z));
                    }

                    // Results are written only to dst, while neighbours were read from src, so a
                    // pixel's new value never feeds into its neighbours in the same pass.
                    dst[x2, y] = CurrentPixel;
                }
            }
        }
    }
}
