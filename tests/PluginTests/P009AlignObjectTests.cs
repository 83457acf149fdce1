/*
 * Exercises the Align Object effect, which moves the opaque object on a transparent canvas to a
 * position chosen by the btnClick value, and round-trips its settings through the config dialog's
 * token. The placement tests read pixels at the object's expected corners and just outside them.
 * The dialog test writes fields with EffectHost.SetValue and reads them back through reflection.
 */
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P009AlignObjectTests
    {
        // A 5x5 object at (3,4) on a transparent 20x16 canvas.
        private static Surface Canvas(byte alpha = 255) =>
            TestHost.Image(20, 16, (x, y) => x >= 3 && x < 8 && y >= 4 && y < 9 ? ColorBgra.FromBgra(10, 30, 200, alpha) : ColorBgra.TransparentBlack);

        [Fact]
        public void BottomRightMovesObjectIntoCornerAndClearsOldPlace()
        {
            // btnClick=4 places the object flush with the bottom-right corner, so its top-left is
            // (20 - 5, 16 - 5) = (15, 11). Column 14 lies just left of it, and (3, 4) is its old
            // corner, which must now be cleared.
            Surface dst = TestHost.Run("Align Object", Canvas(), "btnClick=4");
            Assert.Equal(ColorBgra.FromBgra(10, 30, 200, 255), dst[15, 11]);
            Assert.Equal(ColorBgra.FromBgra(10, 30, 200, 255), dst[19, 15]);
            Assert.Equal(0, dst[14, 11].A);
            Assert.Equal(0, dst[3, 4].A);
        }

        [Theory]
        [InlineData(0, 5, 5)]   // centre of the selection (2,2,10,10), halves rounded down
        [InlineData(10, 5, 4)]  // horizontal middle, y kept
        [InlineData(13, 3, 5)]  // vertical middle, x kept
        public void PositionsAreRelativeToTheSelection(int button, int left, int top)
        {
            Surface dst = TestHost.Run("Align Object", Canvas(), new Rectangle(2, 2, 10, 10), ColorBgra.Black, ColorBgra.White, "btnClick=" + button);
            // Button 0 gives 2 + 10 / 2 - 5 / 2 = 5 on each axis. The two opaque corners, the
            // transparent pixel to the left and the transparent pixel below together pin the 5x5
            // object's position exactly.
            Assert.Equal(255, dst[left, top].A);
            Assert.Equal(255, dst[left + 4, top + 4].A);
            Assert.Equal(0, dst[left - 1, top].A);
            Assert.Equal(0, dst[left, top + 5].A);
        }

        [Fact]
        public void InPlaceMakesObjectOpaqueOnlyWithCheckbox()
        {
            // Both runs read the object's original corner. With chkBoxTest the alpha-100 object
            // comes out at 255; without it the alpha stays 100.
            Assert.Equal(255, TestHost.Run("Align Object", Canvas(100), "btnClick=15", "chkBoxTest=true")[3, 4].A);
            Assert.Equal(100, TestHost.Run("Align Object", Canvas(100), "btnClick=15")[3, 4].A);
        }

        [Fact]
        public void DialogGivesTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Align Object").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                // Values go in as strings. After FinishTokenUpdate the fields read back typed, as
                // the int 9 and the bool true.
                EffectHost.SetValue(token, "btnClick", "9");
                EffectHost.SetValue(token, "chkBoxTest", "true");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.Equal(9, Field(dialog.EffectToken, "btnClick"));
                Assert.Equal(true, Field(dialog.EffectToken, "chkBoxTest"));
            }
        }

        /// <summary>
        /// Reads a public field of the token by name through reflection; for an unknown or
        /// non-public name GetField returns null, so the read throws.
        /// </summary>
        private static object Field(object token, string name) => token.GetType().GetField(name).GetValue(token);
    }
}
