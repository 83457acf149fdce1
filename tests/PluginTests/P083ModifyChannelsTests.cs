/*
 * Drives Modify Channels with lists of channel rules built by reflection from the effect's own
 * assembly, then reads back one rendered pixel. Rule makes each rule, Token packs the rules into a
 * typed array and hands it to the token's SetModifications, and Run renders a 2 x 1 image of Px.
 * The tests trace how rules run in order, how temporary and source channels behave, and how
 * results are clamped and rounded.
 */
using System;
using System.Collections;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P083ModifyChannelsTests
    {
        private static readonly ColorBgra Px = ColorBgra.FromBgra(200, 21, 10, 200);

        // A rule from "Name=Value" settings, enabled unless said otherwise.
        private static object Rule(Effect effect, params string[] values)
        {
            // The rule type lives only in the loaded plugin assembly, so the instance is created
            // by reflection.
            object rule = Activator.CreateInstance(effect.GetType().Assembly.GetType("ModifyChannelsEffect.ChannelModification"));
            // Enabled is set before the caller's settings, so a later "Enabled=false" overrides
            // it.
            EffectHost.SetValue(rule, "Enabled", "true");
            foreach (string v in values) EffectHost.SetValue(rule, v.Split('=')[0], v.Split('=')[1]);
            return rule;
        }

        private static EffectConfigToken Token(Effect effect, params string[][] rules)
        {
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            // The array must have the plugin's element type rather than object, or
            // SetModifications won't accept it when called by reflection.
            Array list = Array.CreateInstance(effect.GetType().Assembly.GetType("ModifyChannelsEffect.ChannelModification"), rules.Length);
            for (int i = 0; i < rules.Length; i++) list.SetValue(Rule(effect, rules[i]), i);
            token.GetType().GetMethod("SetModifications").Invoke(token, new object[] { list });
            return token;
        }

        private static ColorBgra Run(params string[][] rules)
        {
            Effect effect = TestHost.Loader.CreateEffect("Modify Channels");
            Surface src = TestHost.Image(2, 1, (x, y) => Px);
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            return EffectHost.Render(effect, Token(effect, rules), src)[1, 0];
        }

        [Fact]
        public void DefaultRuleIsADisabledIdentity()
        {
            Assert.Equal(Px, TestHost.Run("Modify Channels", TestHost.Image(1, 1, (x, y) => Px))[0, 0]);
            Assert.Equal(Px, Run(new[] { "TargetChannelOperation=Invert", "Enabled=false" }));
        }

        [Fact]
        public void InvertRedLeavesTheOtherChannels()
        {
            // Only red changes: 255 − 10 = 245. Alpha 200 and the other channels stay.
            Assert.Equal(ColorBgra.FromBgra(200, 21, 245, 200), Run(new[] { "TargetChannel=Red", "TargetChannelOperation=Invert", "SourceChannel1=Red" }));
        }

        [Fact]
        public void RulesRunInOrderWithTempAndSourceChannels()
        {
            ColorBgra c = Run(
                new[] { "TargetChannel=Temp1", "TargetChannelOperation=Add", "SourceChannel1=Red", "SourceChannel1Operation=Identity", "SourceChannel2=Green", "SourceChannel2Operation=Identity" },
                new[] { "TargetChannel=Red", "TargetChannelOperation=Constant", "ConstValue1=7" },
                new[] { "TargetChannel=Blue", "TargetChannelOperation=Divide", "SourceChannel1=Temp1", "SourceChannel1Operation=Identity", "SourceChannel2Operation=Constant", "ConstValue2=2" },
                new[] { "TargetChannel=Green", "TargetChannelOperation=Identity", "SourceChannel1=SourceRed" });
            // Temp1 = 10 + 21; blue = 31 / 2 = 15.5 rounded away from zero; green takes the original red.
            Assert.Equal(ColorBgra.FromBgra(16, 10, 7, 200), c);
        }

        /// <summary>
        /// With red 10: Clamp to 50..100 raises it to 50. LowerThreshold 50 gives 99, since 10 is
        /// below 50. UpperThreshold gives 99 above 5 but keeps 10 below 50.
        /// </summary>
        [Theory]
        [InlineData("Clamp", 50, 100, 50)]
        [InlineData("LowerThreshold", 50, 99, 99)]
        [InlineData("UpperThreshold", 5, 99, 99)]
        [InlineData("UpperThreshold", 50, 99, 10)]
        public void TernaryOperationsOnRed(string op, int v1, int v2, int red)
        {
            Assert.Equal(red, Run(new[] { "TargetChannelOperation=" + op, "SourceChannel1=Red", "ConstValue1=" + v1, "ConstValue2=" + v2 }).R);
        }

        [Fact]
        public void DivisionByZeroGivesTheSecondConstantAndResultsClampToBytes()
        {
            // Temp1 is still zero, so red / Temp1 falls back to ConstValue2 99, and Grayscale
            // writes 99 to blue, green and red. Alpha 200 + 100 = 300 clamps to 255.
            ColorBgra c = Run(
                new[] { "TargetChannel=Grayscale", "TargetChannelOperation=Divide", "SourceChannel1=Red", "SourceChannel1Operation=Identity", "SourceChannel2=Temp1", "SourceChannel2Operation=Identity", "ConstValue2=99" },
                new[] { "TargetChannel=Alpha", "TargetChannelOperation=Add", "SourceChannel1=Alpha", "SourceChannel1Operation=Identity", "SourceChannel2Operation=Constant", "ConstValue2=100" });
            Assert.Equal(ColorBgra.FromBgra(99, 99, 99, 255), c);
        }

        [Fact]
        public void DialogGivesTheRulesBack()
        {
            Effect effect = TestHost.Loader.CreateEffect("Modify Channels");
            // Round-trips a token through the dialog: FinishTokenUpdate rebuilds EffectToken from
            // the dialog's state. Both rules, their operations, constants and the Enabled flag
            // must survive.
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.EffectToken = Token(effect, new[] { "TargetChannelOperation=Invert" }, new[] { "TargetChannel=Blue", "TargetChannelOperation=Constant", "ConstValue1=9" });
                dialog.FinishTokenUpdate();
                IList rules = (IList)dialog.EffectToken.GetType().GetProperty("Modifications").GetValue(dialog.EffectToken);
                Assert.Equal(2, rules.Count);
                Assert.Equal("Invert", rules[0].GetType().GetProperty("TargetChannelOperation").GetValue(rules[0]).ToString());
                Assert.Equal(9, rules[1].GetType().GetProperty("ConstValue1").GetValue(rules[1]));
                Assert.Equal(true, rules[1].GetType().GetProperty("Enabled").GetValue(rules[1]));
            }
        }
    }
}
