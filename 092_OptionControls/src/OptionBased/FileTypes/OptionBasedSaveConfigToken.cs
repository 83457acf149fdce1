/*
 * Save token with no data of its own. Clone builds a new instance through the private copy
 * constructor, which only hands the source to the base class.
 */
using System;
using System.Xml.Serialization;	

namespace OptionBased.FileTypes
{
    [Serializable]
    public sealed class OptionBasedSaveConfigToken
        : PaintDotNet.SaveConfigToken
    {
        public OptionBasedSaveConfigToken()
        {
        }

        private OptionBasedSaveConfigToken(OptionBasedSaveConfigToken copyMe)
            : base(copyMe)
        {
        }

        public override object Clone()
        {
            return new OptionBasedSaveConfigToken(this);
        }
    }
}
