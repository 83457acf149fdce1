/*
 * Builds multi-stop color gradients, stores them as preset strings, and paints them as GDI+
 * brushes or maps image brightness onto them. Twenty master stops (COLORS, POSITIONS) hold every
 * editable color and raw position. The Count setter copies the first Count of them into the
 * working colors and positions arrays, rescaling positions so the last used stop sits at 1;
 * GetGradientBrush, GetColor and GetPosition read those working arrays. Opacity, Alternating and
 * both SetColor overloads write the masters and then refresh the working arrays, so Count must run
 * first, as Init and the constructors arrange. Open parses a '$' or '|' separated string into the
 * masters, Save writes the '$' form back, and Apply either fills the image with the brush or
 * recolors each pixel by its luminance.
 */
namespace Velnefen
{
    using PaintDotNet;
    using System;
    using System.Globalization;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// One instance holds both the master stop arrays and the working arrays derived from them;
    /// Clone makes copies through the copy constructor.
    /// </summary>
    public sealed class MCGradient : Filter
    {
        /// <summary>
        /// The Count setter checks only the upper bound and accepts any value from 1 to MAX_COLORS;
        /// every master array and every preset record is sized by MAX_COLORS.
        /// </summary>
        public static int MIN_COLORS = 2;
        public static int MAX_COLORS = 20; 
        /// <summary>
        /// Master colors for all stops, kept even past Count, so lowering and then raising Count
        /// brings earlier colors back; their alpha follows Opacity.
        /// </summary>
        public Color[] COLORS = new Color[MAX_COLORS];
        /// <summary>
        /// Master positions in 0..1 that are not normalized to Count; the Count setter divides by
        /// the entry at Count-1 to get working positions.
        /// </summary>
        public float[] POSITIONS = new float[MAX_COLORS];
        private Color tpcColor = Color.FromArgb(255, 255, 254);

        /// <summary>
        /// Working arrays of exactly Count entries, replaced by the Count setter and passed
        /// directly into the ColorBlend in GetGradientBrush.
        /// </summary>
        private Color[] colors;
        private float[] positions;
        private int count;
        private int angle;
        /// <summary>
        /// Focus of path gradients, as a percentage of the drawing rectangle's width and height;
        /// 50/50 is the middle.
        /// </summary>
        private int x;
        private int y;
        private GradientType gradientType;
        private ShapeType shapeType;
        private bool alternating;
        private bool colorize;
        private bool fractal;
        private Color color;
        /// <summary>
        /// Set to 3 for the background effect type; Open reads it from a preset only while it is
        /// still 0.
        /// </summary>
        private int popart;
        private bool invert;
        /// <summary>
        /// Raised by Apply after painting; nothing in this class clears it.
        /// </summary>
        public bool thresholdChanged;
        private int levels;
        public MCGradient gradient;

        /// <summary>
        /// Sets the default rainbow: eight hue steps from red to blue, mirrored back and wrapped
        /// past red to fill all twenty stops.
        /// </summary>
        public override void Init()
        {
            try
            {
                COLORS[0] = Color.FromArgb(255, 0, 0);
                COLORS[1] = Color.FromArgb(255, 128, 0);
                COLORS[2] = Color.FromArgb(255, 255, 0);
                COLORS[3] = Color.FromArgb(128, 255, 0);
                COLORS[4] = Color.FromArgb(  0, 255, 128);
                COLORS[5] = Color.FromArgb(  0, 255, 255);
                COLORS[6] = Color.FromArgb(  0, 128, 255);
                COLORS[7] = Color.FromArgb(  0, 0, 255);
                COLORS[8] = COLORS[6];
                COLORS[9] = COLORS[5];
                COLORS[10] = COLORS[4];
                COLORS[11] = COLORS[3];
                COLORS[12] = COLORS[2];
                COLORS[13] = COLORS[1];
                COLORS[14] = COLORS[0];
                COLORS[15] = COLORS[1];
                COLORS[16] = COLORS[2];
                COLORS[17] = COLORS[3];
                COLORS[18] = COLORS[4];
                COLORS[19] = COLORS[5];
                // Even spacing i/19 puts stop 0 at 0 and stop 19 at 1; the Count setter later
                // rescales, so with Count 8 the last used stop becomes 7/19 ÷ 7/19 = 1.
                for (int i = 0; i < MAX_COLORS; i++)
                {
                    POSITIONS[i] = (float)i / (float)(MAX_COLORS - 1);
                }
                GradientType = GradientType.Linear;
                // Count has to run before Opacity and Alternating, because both write into the
                // working colors array that Count allocates.
                Count = 8;
                // The Angle setter forces 0 for the fractal edit type, so it depends on effectType
                // being set before Init runs.
                Angle = 0;
                X = 50;
                Y = 50;
                Opacity = 100;
                Alternating = false;
                ShapeType = ShapeType.Star5_1;
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }

            // Re-derives effectType from the flags; for a background instance this turns
            // effectType into MCGradient while popart stays 3.
            SetEffectType();
        }
        
        /// <summary>
        /// Maps the flags back to an effect type; fractal takes precedence over colorize, and with
        /// neither flag the plain gradient type is used.
        /// </summary>
        public void SetEffectType()
        {
            if (fractal)
            {
                effectType = EffectType.FractalEditGradient;
            }
            else if (colorize)
            {
                effectType = EffectType.MCGradientColorize;
            }
            else
            {
                effectType = EffectType.MCGradient;
            }
        }

        /// <summary>
        /// Resets popart and both flags, then sets only the one matching the requested type; any
        /// type other than the three special ones is replaced by MCGradient.
        /// </summary>
        private void SetEffectType(EffectType effectType)
        {
            this.effectType = effectType;
            popart = 0;
            colorize = false;
            fractal = false;
            if (effectType == EffectType.MCGradientBackground)
            {
                popart = 3;
            }
            else if (effectType == EffectType.MCGradientColorize)
            {
                colorize = true;
            }
            else if (effectType == EffectType.FractalEditGradient)
            {
                fractal = true;
            }
            else
            {
                this.effectType = EffectType.MCGradient;
            }
        }

        /// <summary>
        /// The copy constructor copies stops, layout and mode flags but not ThresholdColor, Invert
        /// or Levels.
        /// </summary>
        public override IFilter Clone()
        {
            return new MCGradient(this);
        }

        /// <summary>
        /// Valid indices for Open(int) run from 0 to this count minus one.
        /// </summary>
        public override int PresetCount()
        {
            return preset.Length;
        }
        
        #region preset
        /// <summary>
        /// Each entry is a '$' record for Open: twenty R,G,B colors, then gradient type, count,
        /// angle, opacity, shape and popart, optionally followed by twenty positions. Records
        /// without positions get even spacing. A trailing '$' leaves an empty last field; its
        /// boolean parse fails silently, so Alternating stays false and X and Y stay 50.
        /// </summary>
        private string[] preset =
        {
            "255,255,0$254,50,72$60,30,142$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",
            "255,255,0$235,20,90$16,82,168$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0",
            "192,28,50$255,200,0$46,154,60$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0", 
            "255,30,40$255,200,0$80,176,198$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0", 
            "115,36,151$254,50,72$255,186,20$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0", 
            "0,138,226$40,8,135$255,0,90$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$0$0", 
            "240,20,4$255,255,0$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$2$90$100$0$0",
            "0,128,255$230,114,95$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$3$61$100$37$0", 
            "140,215,32$196,51,103$21,148,218$112,207,189$204,1,19$254,19,160$4,153,132$134,39,54$64,208,136$68,50,161$18,238,134$40,203,130$213,223,69$113,119,6$179,98,119$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$31$0", 
            "115,107,252$100,65,80$251,177,65$129,225,5$194,224,122$108,69,42$101,210,154$246,117,233$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$11$0$100$28$0$0$0.1712$0.1712$0.2866$0.2866$0.3202$0.3202$0.3306$0.3306$0.4132$0.4132$0.4132$0.4132$0.4132$0.5246$0.5542$0.5608$0.5608$0.5608$1$", 
            "248,183,99$242,215,146$252,141,33$237,53,51$192,62,60$135,47,59$48,76,123$12,10,11$94,48,74$175,74,78$222,110,73$12,10,11$175,74,78$208,99,79$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$11$90$100$67$0$0$0.1734388$0.3060685$0.3813104$0.442524$0.4858838$0.5241423$0.5356199$0.5802549$0.6121371$0.647845$0.6599669$0.6720887$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$", 
            "152,70,61$129,241,248$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$2$0$100$22$0", 
            "3,103,208$145,56,225$45,22,24$247,109,236$125,109,152$80,66,51$158,84,144$163,139,67$42,114,101$71,194,7$41,25,255$153,174,112$183,53,14$174,164,255$77,119,109$196,34,5$97,69,16$240,110,78$95,245,59$0,255,255$0$3$90$100$34$0", 
            "80,33,249$78,136,13$231,61,136$232,43,3$87,246,179$137,240,41$230,236,158$203,219,63$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$3$90$100$35$0", 
            "43,149,255$218,36,13$254,90,55$98,145,41$49,158,42$122,142,66$14,28,4$162,143,52$11,253,89$243,202,70$176,8,156$62,123,223$169,13,126$3,96,168$38,64,154$67,166,88$170,175,146$51,161,77$233,121,78$0,255,255$2$3$0$100$47$0",
            "243,136,88$215,38,108$182,69,153$123,72,228$239,178,85$231,173,117$72,198,250$11,137,4$180,10,227$220,59,196$183,74,41$145,116,108$85,251,30$248,61,73$175,106,205$196,34,5$97,69,16$240,110,78$95,245,59$0,255,255$0$2$0$100$23$0", 
            "86,146,198$174,60,118$51,243,252$221,85,81$226,19,42$6,30,71$109,221,146$228,242,211$170,48,243$169,222,181$179,31,212$17,64,121$30,18,114$56,196,239$72,77,89$108,211,149$193,162,167$55,111,101$126,216,111$171,189,171$0$8$325$100$61$0", 
            "56,96,207$146,234,210$29,226,121$22,228,178$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$4$90$100$61$0", 
            "64,64,96$222,222,232$222,222,232$222,222,232$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$2$45$100$67$0", 
            "128,128,128$192,192,192$192,192,192$192,192,192$255,0,0$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$4$3$0$100$24$0$0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$", 
            "128,0,0$255,0,0$255,0,0$255,0,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$4$3$0$100$25$0$0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$", 
            "160,64,0$255,128,64$255,128,64$255,128,64$255,0,0$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$4$3$0$100$24$0$0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$", 
            "0,0,160$0,128,255$0,128,255$0,128,255$0,128,255$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$4$3$0$100$75$0$0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$", 
            "0,128,0$0,192,0$0,192,0$0,192,0$0,128,255$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$4$3$0$100$23$0$0$0.02457302$0.1052632$0.1578947$0.2105263$0.2631579$0.3157895$0.368421$0.4210526$0.4736842$0.5263158$0.5789474$0.6315789$0.6842105$0.7368421$0.7894737$0.8421053$0.8947368$0.9473684$1$"
        };
        #endregion

        /// <summary>
        /// SetEffectType runs before Init so that the Angle check inside Init sees the final type.
        /// </summary>
        public MCGradient()
        {
            SetEffectType(EffectType.MCGradient);
            Init();
        }

        /// <summary>
        /// Any type other than background, colorize or fractal edit ends up as MCGradient.
        /// </summary>
        public MCGradient(EffectType effectType)
        {
            SetEffectType(effectType);
            Init();
        }

        /// <summary>
        /// Starts from the defaults, so fields the string omits keep Init's values. The argument is
        /// preset text, because Open(string) splits it directly.
        /// </summary>
        public MCGradient(string file)
        {
            Init();
            Open(file);
        }

        /// <summary>
        /// Copies the master stops first, then goes through the property setters: Count rebuilds
        /// the working arrays before Opacity reapplies alpha, and Alternating, if set, rewrites
        /// stops 2 and up. Angle is assigned before the flags are copied and SetEffectType runs.
        /// </summary>
        public MCGradient(MCGradient mcGradient)
        {
            try
            {
                for (int i = 0; i < MAX_COLORS; i++)
                {
                    COLORS[i] = mcGradient.COLORS[i];
                    POSITIONS[i] = mcGradient.POSITIONS[i];
                }
                GradientType = mcGradient.GradientType;
                Count = mcGradient.Count;
                Angle = mcGradient.Angle;
                X = mcGradient.X;
                Y = mcGradient.Y;
                Opacity = mcGradient.Opacity;
                Alternating = mcGradient.Alternating;
                ShapeType = mcGradient.ShapeType;
                popart = mcGradient.popart;
                colorize = mcGradient.colorize;
                fractal = mcGradient.fractal;
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }

            SetEffectType();
        }

        /// <summary>
        /// Switches to a two-stop linear gradient. Count must come before SetColor because SetColor
        /// writes the working array, whose length Count sets; angle and positions are left as they
        /// are.
        /// </summary>
        public void SilverGradient()
        {
            try
            {
                GradientType = GradientType.Linear;
                Count = 2;
                SetColor(0, Color.FromArgb(128, 128, 128));
                SetColor(1, Color.FromArgb(192, 192, 192));
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Same pattern as SilverGradient, with a dark-to-light blue pair.
        /// </summary>
        public void BlueGradient()
        {
            try
            {
                GradientType = GradientType.Linear;
                Count = 2;
                SetColor(0, Color.FromArgb(0, 96, 160));
                SetColor(1, Color.FromArgb(128, 224, 255));
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }
        
        /// <summary>
        /// Eight-stop linear ramp from near-black red through red, orange and yellow to white.
        /// Positions are not reset, so the stops land wherever POSITIONS already places them.
        /// </summary>
        public void FireGradient()
        {
            try
            {
                GradientType = GradientType.Linear;
                Count = 8;
                SetColor(0, Color.FromArgb(16, 0, 0));
                SetColor(1, Color.FromArgb(128, 0, 0));
                SetColor(2, Color.FromArgb(192, 0, 0));
                SetColor(3, Color.FromArgb(255, 0, 0));
                SetColor(4, Color.FromArgb(255, 128, 0));
                SetColor(5, Color.FromArgb(255, 255, 0));
                SetColor(6, Color.FromArgb(255, 255, 128));
                SetColor(7, Color.FromArgb(255, 255, 255));
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// An out-of-range index is caught and reported through the error box instead of being
        /// thrown.
        /// </summary>
        public override void Open(int index)
        {
            try
            {
                Open(preset[index]);
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Reads the '|' form: twenty colors, twenty invariant-culture positions, count and the
        /// alternating flag, in that order. A parse failure part way stops the read and is
        /// reported, leaving the stops already read in place. Count comes after the positions so
        /// the working arrays use the new values, and Alternating comes after Count because it
        /// writes the working array.
        /// </summary>
        public void OpenLinear(string file)
        {
            // Blank or whitespace-only input leaves every setting unchanged.
            if (file == string.Empty || file.Trim() == "")
            {
                return;
            }
            try
            {
                string[] split = file.Split('|');
                int i = 0;
                for (int j = 0; j < MAX_COLORS; j++)
                {
                    COLORS[j] = FilterIO.StringToColor(split[i++]);
                }
                for (int j = 0; j < MAX_COLORS; j++)
                {
                    POSITIONS[j] = float.Parse(split[i++], NumberFormatInfo.InvariantInfo);
                }
                Count = int.Parse(split[i++]);
                Alternating = bool.Parse(split[i++]);
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        public override void Open(string file)
        {

            // Strings without any '$' are taken to be the '|' form.
            if (file.IndexOf('$') < 0)
            {
                OpenLinear(file);
            }
            else
            {
                // Fields 0-19 are colors and 20-25 are the fixed settings; every later field is
                // optional and guarded by length checks, so shorter records keep their defaults.
                string[] split = file.Split('$');
                int i = 0;
                for (int j = 0; j < MAX_COLORS; j++)
                {
                    COLORS[j] = FilterIO.StringToColor(split[i++]);
                }
                // A plain enum cast, matching Save; IntToGradientType is not used here.
                GradientType = (GradientType)int.Parse(split[i++]);
                // Applied while POSITIONS still holds the old values; the working arrays are
                // rebuilt at the end, once positions are read.
                Count = int.Parse(split[i++]);
                Angle = int.Parse(split[i++]);
                // Runs after Count because it refreshes the working colors, and it stamps the
                // record's alpha over the colors just read.
                Opacity = int.Parse(split[i++]);
                ShapeType = ShapeProvider.IntToShapeType(int.Parse(split[i++]));
                // A popart that is already set, such as 3 for the background type, wins over the
                // stored value; the field is still skipped so the index stays aligned.
                if (Popart == 0)
                {
                    Popart = int.Parse(split[i++]);
                }
                else
                {
                    i++;
                }
                try
                {
                    // With positions present, all twenty are read; otherwise even spacing is
                    // restored. A bad number is reported and leaves the positions parsed before
                    // it.
                    if (i < split.Length)
                    {
                        for (int j = 0; j < MAX_COLORS; j++)
                        {
                            POSITIONS[j] = float.Parse(split[i++], NumberFormatInfo.InvariantInfo);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < MAX_COLORS; j++)
                        {
                            POSITIONS[j] = (float)j / (float)(MAX_COLORS - 1);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    MyMessageBox.ErrorBoxDev(ex);
                }
                try
                {
                    // Cleared through the field, not the setter, so a record without the flag
                    // leaves the stops exactly as read.
                    alternating = false;
                    if (i < split.Length)
                    {
                        // Parse failures, including the empty field after a trailing '$', are
                        // swallowed and leave Alternating false.
                        Alternating = bool.Parse(split[i++]);
                    }
                }
                catch
                {
                }
                try
                {
                    // The focus defaults to the middle unless the record carries X and Y.
                    x = 50;
                    y = 50;
                    if (i < split.Length)
                    {
                        X = int.Parse(split[i++]);
                    }
                    if (i < split.Length)
                    {
                        Y = int.Parse(split[i++]);
                    }
                }
                catch
                {
                }
                // Rebuilds the working arrays from the newly read positions and colors; without
                // this, the working positions would still come from the previous POSITIONS.
                Count = count;

                SetEffectType();
            }
        }

        /// <summary>
        /// Writes every field Open reads, in the same order: twenty colors, type, count, angle,
        /// opacity, shape, popart, twenty positions, alternating, X and Y. A saved string therefore
        /// restores positions, flag and focus instead of falling back to the defaults.
        /// </summary>
        public override string Save()
        {
            FilterIO loadsave = new FilterIO();
            string preset = "";
            string dollar = "$";

            for (int i = 0; i < MAX_COLORS; i++)
            {
                preset += loadsave.SaveColor1(COLORS[i]) + dollar;
            }
            preset += ((int)GradientType) + dollar;
            preset += Count + dollar;
            preset += Angle + dollar;
            preset += Opacity + dollar;
            preset += ShapeProvider.ShapeTypeToInt(shapeType) + dollar;
            preset += Popart + dollar;
            for (int i = 0; i < MAX_COLORS; i++)
            {
                preset += loadsave.SaveFloat1(POSITIONS[i], 4) + dollar;
            }
            // bool.ToString gives True or False, which bool.Parse in Open accepts.
            preset += Alternating + dollar;
            preset += X + dollar;
            preset += Y;
            return preset;
        }

        /// <summary>
        /// Sixty random-parameter slots in three bands of twenty, shared by SetParam and
        /// GetParamName.
        /// </summary>
        public override int GetParamCount()
        {
            return 60;
        }

        /// <summary>
        /// Randomizes the colors, then picks the type by band: 0-19 linear, 20-39 radial, 40 and up
        /// square, so index 25 gives radial. Angle, positions and focus are left untouched.
        /// </summary>
        public override void SetParam(int index)
        {
            RandomColors();
            if (index < 20)
            {
                GradientType = GradientType.Linear;
            }
            else if (index < 40)
            {
                GradientType = GradientType.Radial;
            }
            else
            {
                GradientType = GradientType.Square;
            }
        }

        /// <summary>
        /// Uses the same bands as SetParam, so the name matches the gradient that index produces.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            if (index < 20)
            {
                return LP.Text(language, LanguageItem.GradientLinear);
            }
            else if (index < 40)
            {
                return LP.Text(language, LanguageItem.GradientRadial);
            }
            else
            {
                return LP.Text(language, LanguageItem.GradientSquare);
            }
        }

        /// <summary>
        /// Numeric codes 1 bilinear, 2 radial, 3 square and 4 polygon; any other number gives
        /// linear. GradientTypeToInt is the inverse, and Save and Open use neither.
        /// </summary>
        public static GradientType IntToGradientType(int gradientType)
        {
            if (gradientType == 1)
            {
                return GradientType.BiLinear;
            }
            else if (gradientType == 2)
            {
                return GradientType.Radial;
            }
            else if (gradientType == 3)
            {
                return GradientType.Square;
            }
            else if (gradientType == 4)
            {
                return GradientType.Polygon;
            }
            else
            {
                return GradientType.Linear;
            }
        }

        public static int GradientTypeToInt(GradientType gradientType)
        {
            if (gradientType == GradientType.BiLinear)
            {
                return 1;
            }
            else if (gradientType == GradientType.Radial)
            {
                return 2;
            }
            else if (gradientType == GradientType.Square)
            {
                return 3;
            }
            else if (gradientType == GradientType.Polygon)
            {
                return 4;
            }
            else
            {
                return 0;
            }
        }

        public GradientType GradientType
        {
            get { return gradientType; }
            set { gradientType = value; }
        }

        /// <summary>
        /// Index into a four-entry list: linear 0, radial 1, square 2, polygon 3. BiLinear and any
        /// other type fall back to 0, so this numbering differs from GradientTypeToInt.
        /// </summary>
        public int GetGradientIndex()
        {
            if (gradientType == GradientType.Linear)
            {
                return 0;
            }
            else if (gradientType == GradientType.Radial)
            {
                return 1;
            }
            else if (gradientType == GradientType.Square)
            {
                return 2;
            }
            else if (gradientType == GradientType.Polygon)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Values of 0, negatives and anything above MAX_COLORS are ignored. A valid value
        /// reallocates both working arrays and fills them from the masters, dividing each position
        /// by the one at Count-1 so the used span stretches to 0..1. With even spacing and Count 3:
        /// 0, 1/19 and 2/19 divided by 2/19 give 0, 0.5 and 1.
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                if (value > 0 && value <= MAX_COLORS)
                {
                    count = value;
                    if (colors != null)
                    {
                        colors = null;
                    }
                    if (positions != null)
                    {
                        positions = null;
                    }
                    colors = new Color[count];
                    positions = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        colors[i] = COLORS[i];
                        positions[i] = POSITIONS[i] / POSITIONS[count - 1];
                    }
                    // The ends are pinned because a ColorBlend must start at 0 and end at 1. This
                    // also covers a first master position above 0, and Count 1, where both
                    // assignments hit the single entry and leave it at 1.
                    positions[0] = 0;
                    positions[count - 1] = 1;
                }
            }
        }

        /// <summary>
        /// Fractal edit gradients always stay at 0 degrees; otherwise values outside 0..360 are
        /// ignored and the previous angle is kept.
        /// </summary>
        public int Angle
        {
            get { return angle; }
            set
            {
                if (effectType == EffectType.FractalEditGradient)
                {
                    angle = 0;
                    return;
                }

                if (value >= 0 && value <= 360)
                {
                    angle = value;
                }
            }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Accepts only 0..100. Every master color gets alpha GetAlpha() with its RGB kept, then
        /// the working colors are refreshed, so Count must already have created them.
        /// </summary>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (value >= 0 && value <= 100)
                {
                    opacity = value;
                    for (int i = 0; i < MAX_COLORS; i++)
                    {
                        COLORS[i] = Color.FromArgb(GetAlpha(), (int)COLORS[i].R, (int)COLORS[i].G, (int)COLORS[i].B);
                    }
                    for (int i = 0; i < count; i++)
                    {
                        colors[i] = COLORS[i];
                    }
                }
            }
        }

        /// <summary>
        /// Turning it on repeats stops 0 and 1 over every later master stop (even indices take stop
        /// 0, odd take stop 1) and refreshes the working colors. Turning it off leaves the copied
        /// colors in place.
        /// </summary>
        public bool Alternating
        {
            get
            {
                return alternating;
            }
            set
            {
                alternating = value;
                if (alternating)
                {
                    for (int i = 2; i < MAX_COLORS; i++)
                    {
                        COLORS[i] = (i % 2) == 0 ? COLORS[0] : COLORS[1];
                    }
                    for (int i = 0; i < count; i++)
                    {
                        colors[i] = COLORS[i];
                    }
                }
            }
        }

        public ShapeType ShapeType
        {
            get { return shapeType; }
            set { shapeType = value; }
        }

        public int Popart
        {
            get { return popart; }
            set { popart = value; }
        }

        public Color ThresholdColor
        {
            get { return color; }
            set { color = value; }
        }

        public bool Invert
        {
            get { return invert; }
            set { invert = value; }
        }

        public int Levels
        {
            get { return levels; }
            set { levels = value; }
        }

        /// <summary>
        /// Stops below Count come from the working array, stops up to MAX_COLORS-1 from the
        /// masters, and higher ones give black. A negative index throws inside the try and also
        /// ends in black after the error box.
        /// </summary>
        public Color GetColor(int index)
        {
            try
            {
                if (index < count)
                {
                    return colors[index];
                }
                else if (index < MAX_COLORS)
                {
                    return COLORS[index];
                }
                else
                {
                    return Color.Black;
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);  
            }
            return Color.Black;
        }

        /// <summary>
        /// Stores the color with the current opacity's alpha in both arrays. index must be below
        /// Count; otherwise the working-array write throws after the master is already changed.
        /// With Alternating on, the index parity picks the base stop, so index 5 replaces stop 1,
        /// and the pattern is copied over every later stop.
        /// </summary>
        public void SetColor(int index, Color color)
        {
            try
            {
                COLORS[index] = Color.FromArgb(GetAlpha(), (int)color.R, (int)color.G, (int)color.B);
                colors[index] = COLORS[index];
                if (alternating)
                {
                    if (index % 2 == 0)
                    {
                        COLORS[0] = COLORS[index];
                    }
                    else
                    {
                        COLORS[1] = COLORS[index];
                    }
                    for (int i = 2; i < MAX_COLORS; i++)
                    {
                        COLORS[i] = (i % 2) == 0 ? COLORS[0] : COLORS[1];
                    }
                    for (int i = 0; i < count; i++)
                    {
                        colors[i] = COLORS[i];
                    }
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }
        
        /// <summary>
        /// Two-color form of SetColor. With Alternating on and both indices of the same parity, the
        /// second color wins the shared base stop.
        /// </summary>
        public void SetColor(int index1, Color c1, int index2, Color c2)
        {
            try
            {
                COLORS[index1] = Color.FromArgb(GetAlpha(), (int)c1.R, (int)c1.G, (int)c1.B);
                colors[index1] = COLORS[index1];
                COLORS[index2] = Color.FromArgb(GetAlpha(), (int)c2.R, (int)c2.G, (int)c2.B);
                colors[index2] = COLORS[index2];
                if (alternating)
                {
                    if (index1 % 2 == 0)
                    {
                        COLORS[0] = COLORS[index1];
                    }
                    else
                    {
                        COLORS[1] = COLORS[index1];
                    }
                    if (index2 % 2 == 0)
                    {
                        COLORS[0] = COLORS[index2];
                    }
                    else
                    {
                        COLORS[1] = COLORS[index2];
                    }
                    for (int i = 2; i < MAX_COLORS; i++)
                    {
                        COLORS[i] = (i % 2) == 0 ? COLORS[0] : COLORS[1];
                    }
                    for (int i = 0; i < count; i++)
                    {
                        colors[i] = COLORS[i];
                    }
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Below Count this returns the normalized working position. From Count to MAX_COLORS-1 it
        /// scales the master by the divisor the Count setter uses, so values can exceed 1: with
        /// even spacing and Count 3, index 5 gives 5/19 ÷ 2/19 = 2.5. Anything else, or an error,
        /// gives 0.
        /// </summary>
        public float GetPosition(int index)
        {
            try
            {
                if (index < count)
                {
                    return positions[index];
                }
                else if (index < MAX_COLORS)
                {
                    return POSITIONS[index] / POSITIONS[count - 1];
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
            return 0;
        }

        /// <summary>
        /// Takes a normalized position and converts it back to master scale by multiplying by the
        /// master at Count-1; 0.5 with that entry at 2/19 gives 1/19. Stops are not reordered and
        /// the 0 and 1 ends are not rechecked.
        /// </summary>
        public void SetPosition(int index, float position)
        {
            try
            {
                positions[index] = position;
                POSITIONS[index] = positions[index] * POSITIONS[count - 1];
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Restores even spacing and reapplies Count so the working positions follow.
        /// </summary>
        public void ResetPositions()
        {
            try
            {
                for (int i = 0; i < MAX_COLORS; i++)
                {
                    POSITIONS[i] = (float)i / (float)(MAX_COLORS - 1);
                }
                Count = count;
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Builds non-decreasing master positions from 0 to 1. Each step adds a random share of the
        /// room left, at most a fifth of it: from 0.5 the step is rand.Next(500)/5000, between 0
        /// and 0.0998. For linear gradients, from the third stop on, a 1-in-3 chance repeats the
        /// previous position for a hard edge, and the stop after it always takes a step. The
        /// working arrays are refreshed only by a later Count assignment.
        /// </summary>
        public void RandomPositions()
        {
            try
            {
                POSITIONS[0] = 0;
                POSITIONS[MAX_COLORS - 1] = 1;
                bool repeat = false;
                for (int i = 1; i < MAX_COLORS - 1; i++)
                {
                    if (repeat)
                    {
                        POSITIONS[i] = POSITIONS[i - 1] + rand.Next((int)((1 - POSITIONS[i - 1]) * 1000)) / 5000f;
                        repeat = false;
                    }
                    else
                    {
                        if (i > 1 && GradientType == GradientType.Linear && rand.Next(3) == 0)
                        {
                            repeat = true;
                        }
                        POSITIONS[i] = POSITIONS[i - 1] + (repeat ? 0 : rand.Next((int)((1 - POSITIONS[i - 1]) * 1000)) / 5000f);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MyMessageBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// With Alternating on, only the two base stops are drawn and the setter repeats them;
        /// otherwise the first Count masters get fresh colors. Reassigning Count then copies the
        /// new masters into the working colors.
        /// </summary>
        public void RandomColors()
        {
            if (alternating)
            {
                COLORS[0] = ColorSpace.PMS.GetColor(rand);
                COLORS[1] = ColorSpace.PMS.GetColor(rand);
                Alternating = true;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    COLORS[i] = ColorSpace.PMS.GetColor(rand);                    
                }
            }
            Count = count;
        }

        public void RandomValues()
        {
            // fractal specific
            if (effectType == EffectType.FractalEditGradient)
            {
                // Fractal edit gradients are linear at 0 degrees with even spacing, alternate one
                // time in five, and get 12 to 20 stops (12 + Next(9)).
                GradientType = GradientType.Linear;
                Angle = 0;
                ResetPositions();
                Alternating = rand.Next(5) == 0;
                Count = 12 + rand.Next(9);
                RandomColors();
                return;
            }

            // default method
            if (rand.Next(4) == 0) // gradienttype
            {
                // Non-linear one time in four, and of those one in four square, otherwise radial;
                // this branch never picks polygon.
                GradientType = rand.Next(4) == 0 ? GradientType.Square : GradientType.Radial;
            }
            else
            {
                GradientType = GradientType.Linear;
            }

            // Half the time a multiple of 90 (0 to 270), otherwise a multiple of 45 (0 to 315).
            Angle = rand.Next(2) == 0 ? rand.Next(4) * 90 : rand.Next(8) * 45;

            if (gradientType != GradientType.Linear && rand.Next(2) == 0)
            {
                // For half of the non-linear picks, the focus is moved off center to between 20
                // and 79 percent on each axis.
                X = 20 + rand.Next(60);
                Y = 20 + rand.Next(60);
            }
            else
            {
                X = 50;
                Y = 50;
            }

            // Uneven positions one time in three, and never for radial gradients.
            if (rand.Next(3) == 0 && GradientType != GradientType.Radial) // uneven positions
            {
                RandomPositions();
            }
            else
            {
                ResetPositions();
            }

            RandomColors();

            if (rand.Next(3) == 0) // fancy count
            {
                // Half the time 2 to 20 stops (2 + Next(19)), otherwise 12 to 20.
                Count = rand.Next(2) == 0 ? 2 + rand.Next(MAX_COLORS - 1) : 12 + rand.Next(MAX_COLORS - 11);
            }
            else
            {
                // Otherwise two stops, or three one time in four; colors are drawn again after the
                // count change.
                Count = 2 + (rand.Next(4) == 0 ? 1 : 0);
                RandomColors();
                if (rand.Next(2) == 0) // threestate
                {
                    // Makes stop 0 the half-brightness, fully opaque version of stop 1, and with
                    // three stops stop 2 copies stop 0; only the master entries are written here.
                    COLORS[0] = Color.FromArgb(COLORS[1].R / 2, COLORS[1].G / 2, COLORS[1].B / 2);
                    if (count == 3)
                    {
                        COLORS[2] = COLORS[0];
                    }
                }
            }
        }

        /// <summary>
        /// The caller owns the returned brush and must dispose it. Radial, square and polygon types
        /// get a path brush whose focus is X and Y percent into rect, so X 25 on a 200-wide rect at
        /// 0 gives 50. Linear gets a rect-sized linear brush at the current angle.
        /// </summary>
        public Brush GetGradientBrush(RectangleF rect)
        {
            // The blend uses the working arrays directly, so they must hold Count entries with
            // ends at 0 and 1, which the Count setter provides.
            ColorBlend colorBlend = new ColorBlend(count);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            if (gradientType == GradientType.Radial || gradientType == GradientType.Square || gradientType == GradientType.Polygon)
            {
                PathGradientBrush brush;
                if (gradientType == GradientType.Radial)
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(Gradient.GetCircleRect(rect));
                    brush = new PathGradientBrush(path);
                }
                else if (gradientType == GradientType.Polygon)
                {
                    brush = new PathGradientBrush(ShapeProvider.GetShape(shapeType, rect, 0, false), WrapMode.Clamp);
                }
                else
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(rect);
                    brush = new PathGradientBrush(path);
                }
                brush.CenterPoint = new PointF(rect.X + x * rect.Width / 100, rect.Y + rect.Height * y / 100);
                brush.CenterColor = colors[0];
                Color[] surroundColors = {colors[count - 1]};
                brush.SurroundColors = surroundColors;
                // In a path brush the blend's position 0 lies on the boundary and 1 at the center
                // point, so the first stop is drawn at the edge.
                brush.InterpolationColors = colorBlend;
                return brush;
            }
            else
            {
                // The end colors passed here are replaced by the blend; the angle is in degrees,
                // measured clockwise from the x axis.
                LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[count - 1], (float)angle);
                brush.InterpolationColors = colorBlend; 
                return brush;
            }
        }

        /// <summary>
        /// Colorize mode returns a luminance-recolored copy. Otherwise the gradient is painted over
        /// a clone of the image, covering it fully at opacity 100 and blending over it below that;
        /// srcImg itself is not modified.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            if (effectType == EffectType.MCGradientColorize)
            {
                return ApplyGradientColorize(srcImg);
            }

            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap bmp = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(bmp);
            Draw(g, new RectangleF(0, 0, width, height));
            g.Dispose();
            g = null;
            // Signals that the image has been re-rendered.
            thresholdChanged = true;

            return bmp;
        }

        /// <summary>
        /// Fills the rectangle with no clipping path and no rotation.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            Draw(g, layoutRectangle, null, 0);
        }

        /// <summary>
        /// Polygon gradients fill their own shape inside the rectangle and ignore the supplied
        /// path; other types fill the path when one is given, else the whole rectangle. The brush
        /// is disposed after the fill.
        /// </summary>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            Brush laBrush = GetGradientBrush(layoutRectangle);
            if (gradientType == GradientType.Polygon)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(ShapeProvider.GetShape(shapeType, layoutRectangle, 0d, false));
                // Antialiasing smooths the polygon edge and stays set on g after return.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPath(laBrush, path);
                path.Dispose();
                path = null;
            }
            else if (layoutGraphicsPath == null)
            {
                g.FillRectangle(laBrush, layoutRectangle);
            }
            else
            {
                g.FillPath(laBrush, layoutGraphicsPath);
            }
            laBrush.Dispose();
            laBrush = null;
        }

        /// <summary>
        /// Renders the gradient once into a 2560x1 strip, maps each pixel's luminance (0-255, times
        /// 10) to a column of it, and writes that column's RGB into a copy of the image. It forces
        /// this instance to linear at 0 degrees, and that change persists after the call.
        /// </summary>
        private unsafe Bitmap ApplyGradientColorize(Bitmap srcImg)
        {
            // linear gradient only implementation    
            GradientType = GradientType.Linear;
            Angle = 0;

            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap gradient = MyImage.NewImage(2560, 1, 180f, 180f);
            Graphics g = Graphics.FromImage(gradient);
            Draw(g, new RectangleF(0, 0, gradient.Width, gradient.Height));
            g.Dispose();
            g = null;
            // The three weights sum to exactly 1, so luminance stays within 0-255 and the column
            // index within 0-2550.
            const float redLuminanceConstant = 0.2125f;
            const float greenLuminanceConstant = 0.7154f;
            const float blueLuminanceConstant = 0.0721f;

            Bitmap bmp = (Bitmap)srcImg.Clone();
            // Both bitmaps are locked as 32-bit ARGB, whose bytes run blue, green, red, alpha, so
            // p[0] is blue and p[2] is red.
            BitmapData screenData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcdata = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Padding at the end of each row; the source stride is used for both buffers, which
            // share size and format.
            int srcOffset = srcdata.Stride - width * 4;
            byte* p0 = (byte*)srcdata.Scan0.ToPointer();
            byte* p2 = (byte*)screenData.Scan0.ToPointer();

            // The loop's x and y are locals that hide the focus fields.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // For (R,G,B) = (100,200,50): 21.25 + 143.08 + 3.605 = 167.935, times 10 is
                    // 1679.35, truncated to column 1679. Min keeps the index at or below the
                    // strip's last column, 2559.
                    int color = (int)Math.Min(gradient.Width - 1, (redLuminanceConstant * p0[2] + greenLuminanceConstant * p0[1] + blueLuminanceConstant * p0[0]) * 10);
                    Color c = Util.GetPixel(gradient, color, 0);
                    // Only the color channels are written; the alpha byte keeps the copied source
                    // value.
                    p2[2] = c.R;
                    p2[1] = c.G;
                    p2[0] = c.B;
                    // Together with the += 3 below, this moves both pointers four bytes to the
                    // next pixel.
                    ++p0;
                    ++p2;
                    p0 += 3;
                    p2 += 3;
                }
                p0 += srcOffset;
                p2 += srcOffset;
            }
            // Both locks are released before the copy is returned; srcImg's pixels are only read.
            bmp.UnlockBits(screenData);
            srcImg.UnlockBits(srcdata);
            return bmp;
        }

        /// <summary>
        /// Converts 0-100 opacity to 0-255 with integer division, so 50 gives 12750/100 = 127.
        /// </summary>
        private int GetAlpha()
        {
            return (int)(opacity * 255 / 100);
        }
    }
}
