/*
 * Checks the XYCoords effect by rendering it over a flat grey 80x60 image and sampling pixels:
 * white label boxes at each grid step, dark text inside them, grey left elsewhere, and no box when
 * BG=false. The last test reads the description from the effect's window properties.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using Xunit;

namespace PluginTests
{
    public class P170XYCoordsTests
    {
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(100, 100, 100, 255);

        /// <summary>
        /// Every pixel starts Grey, so any changed pixel was drawn by the effect; assignments such
        /// as StepX=40 override the default token.
        /// </summary>
        private static Surface Labels(params string[] values) =>
            TestHost.Run("XYCoords", TestHost.Image(80, 60, (x, y) => Grey), null, ColorBgra.Black, ColorBgra.FromBgra(0, 0, 255, 255), values);

        [Fact]
        public void EachGridStepGetsAWhiteBoxWithDarkLabels()
        {
            Surface dst = Labels("StepX=40", "StepY=30");
            Assert.Equal(ColorBgra.White, dst[0, 20]);
            Assert.Equal(ColorBgra.White, dst[37, 27]);   // the box of cell (1, 1) starts 3 px up and left of it
            Assert.Equal(Grey, dst[36, 27]);
            // At y 0, x 25 stays grey, so the box of cell (0, 0) ends before x 25.
            Assert.Equal(Grey, dst[25, 0]);
            bool text = false;
            // Grey has G 100 and the white box has G 255, so a G below 100 in row 4 can only be
            // label ink.
            for (int x = 0; x < 16; x++) text |= dst[x, 4].G < 100;
            Assert.True(text);
        }

        [Fact]
        public void WithoutBackgroundOnlyTheTextIsDrawn()
        {
            Assert.Equal(Grey, Labels("StepX=40", "StepY=30", "BG=false")[0, 20]);
        }

        [Fact]
        public void WindowDescriptionCarriesTheAssemblyDescription()
        {
            PropertyBasedEffect effect = (PropertyBasedEffect)TestHost.Loader.CreateEffect("XYCoords");
            string desc = (string)effect.CreateWindowProperties()[ControlInfoPropertyNames.Description].Value;
            Assert.Contains("\n\nLabels the image with x:n / y:n grid coordinates", desc);
        }
    }
}
