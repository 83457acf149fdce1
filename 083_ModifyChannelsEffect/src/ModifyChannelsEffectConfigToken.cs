/*
 * Effect token holding the ordered list of channel modifications, exposed read-only. A new token
 * starts with one identity modification on red; SetModifications replaces the list with CloneT of
 * each entry, and Clone builds a new token through the same path.
 */
using System.Collections.Generic;
using PaintDotNet.Effects;

namespace ModifyChannelsEffect
{
    public class ModifyChannelsEffectConfigToken
        : EffectConfigToken
    {
        private readonly List<ChannelModification> m_Modifications;
        public IReadOnlyList<ChannelModification> Modifications { get { return m_Modifications; } }

        public ModifyChannelsEffectConfigToken()
            : base()
        {
            m_Modifications = new List<ChannelModification>()
            {
                new ChannelModification
                {
                    TargetChannel = TargetChannel.Red,
                    TargetChannelOperation = TargetChannelOperation.Identity,
                    SourceChannel1 = SourceChannel.Red,
                },
            };
        }

        public void SetModifications(IReadOnlyList<ChannelModification> mods)
        {
            // Because the list is cleared first, an empty input leaves the token with no
            // modifications.
            m_Modifications.Clear();
            for (int i = 0; i < mods.Count; i++)
            {
                m_Modifications.Add(mods[i].CloneT());
            }
        }

        /// <summary>
        /// this() seeds the default entry, which SetModifications then clears.
        /// </summary>
        private ModifyChannelsEffectConfigToken(ModifyChannelsEffectConfigToken copyMe)
            : this()
        {
            SetModifications(copyMe.Modifications);
        }

        public override object Clone()
        {
            return new ModifyChannelsEffectConfigToken(this);
        }
    }

    internal static class ChannelOperationTypes
    {
        public const byte Constant = 0;
        public const byte Unary = 1;
        public const byte Binary = 2;
        public const byte Ternary = 3;
    }
}
