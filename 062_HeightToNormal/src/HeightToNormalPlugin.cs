/*
 * Turns a height field held in the image's green channel into a normal map. Render scales the
 * height of each pixel and of its four neighbours, builds a difference vector toward each
 * neighbour, rotates and normalizes each one, then sums them. It packs the normalized sum into
 * red, green and blue and keeps the source alpha. The height scale comes from the config token,
 * whose type matches the dialog returned by CreateConfigDialog.
 */
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace HeightToNormal
{
    public class HeightToNormalPlugin : Effect
    {
        public static string StaticName
        {
            get
            {
                return "Height Field to Normal Map";
            }
        }
        
        public static Bitmap StaticIcon
        {
            get
            {
                // The icon is an embedded resource looked up by name relative to this type's
                // namespace.
                return new Bitmap(typeof(HeightToNormalPlugin), "HeightToNormalPluginIcon.png");
            }
        }

        
        //  Class constructor calls base class Effect with:
        //  -Name of Effect -Image to display in menu -IsConfigurable
        public HeightToNormalPlugin()
            : base(StaticName, StaticIcon, true)
        {
        }

        //  CreateConfigDialog returns a new instance of config dialog
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new HeightToNormalPluginConfigDialog();
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            EnvironmentParameters.GetSelection(srcArgs.Bounds);
            Surface src = srcArgs.Surface;
            Surface dst = dstArgs.Surface;
            Vector3 normal = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 norm_left = new Vector3(-1.0f, 0.0f, 0.0f);
            Vector3 norm_up = new Vector3(0.0f, -1.0f, 0.0f);
            Vector3 norm_right = new Vector3(1.0f, 0.0f, 0.0f);
            Vector3 norm_down = new Vector3(0.0f, 1.0f, 0.0f);
            // The cast throws unless the token is a HeightToNormalPluginConfigToken.
            HeightToNormalPluginConfigToken token = (HeightToNormalPluginConfigToken)parameters;
            ColorBgra pixel = new ColorBgra();
            float Scale = token.Scale;
            // Only the rectangles with indices from startIndex up to startIndex + length - 1 are
            // rendered in this call.
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rect = rois[i];

                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        // All five vectors are overwritten later in the loop body, so they are
                        // reset here for every pixel.
                        normal.x = 0.0f;
                        normal.y = 0.0f;
                        normal.z = (float)src[x, y].G * Scale;
                        norm_left.x = -1.0f;
                        norm_left.y = 0.0f;
                        // Outside the image a neighbour counts as full height 255 * Scale. For
                        // example, with Scale 1 and G = 100 at x = 0, the left z is 255.
                        norm_left.z = x < 1 ? 1.0f * 255.0f * Scale : (float)src[x - 1, y].G * Scale;
                        norm_up.x = 0.0f;
                        norm_up.y = -1.0f;
                        norm_up.z = y < 1 ? 1.0f * 255.0f * Scale : (float)src[x, y - 1].G * Scale;
                        norm_right.x = 1.0f;
                        norm_right.y = 0.0f;
                        // x > Width - 2 is true only in the last column, and the same test on y
                        // picks the last row.
                        norm_right.z = x > src.Width - 2 ? 1.0f * 255.0f * Scale : (float)src[x + 1, y].G * Scale;
                        norm_down.x = 0.0f;
                        norm_down.y = 1.0f;
                        norm_down.z = y > src.Height - 2 ? 1.0f * 255.0f * Scale : (float)src[x, y + 1].G * Scale;
                        // Each difference runs from the neighbour to the centre, such as (1, 0, h
                        // - hLeft) for the left neighbour.
                        norm_left = normal - norm_left;
                        norm_up = normal - norm_up;
                        norm_right = normal - norm_right;
                        norm_down = normal - norm_down;
                        norm_left.rotY90CW();
                        norm_up.rotX90CW();
                        norm_right.rotY90();
                        norm_down.rotX90();
                        norm_left.normalize();
                        norm_up.normalize();
                        norm_right.normalize();
                        norm_down.normalize();
                        normal = norm_left + norm_up + norm_right + norm_down;
                        normal.normalize();
                        // Maps each component from [-1, 1] to [0, 1].
                        normal = normal * 0.5f;
                        normal = normal + 0.5f;
                        normal.clamp(0.0f, 1.0f);
                        normal = normal * 255.0f;
                        // Adding 0.5 rounds before the byte cast truncates. For example, 0 becomes
                        // 0.5, then 128.0, and the cast gives 128.
                        normal = normal + 0.5f;
                        pixel.R = (byte)normal.x;
                        pixel.G = (byte)normal.y;
                        pixel.B = (byte)normal.z;
                        pixel.A = src[x, y].A;
                        dst[x, y] = pixel;
                    }
                }
            }
        }
    }
}
