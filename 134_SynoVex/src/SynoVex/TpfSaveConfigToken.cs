/*
 * Save-options token with no settings of its own; cloning yields a new empty token.
 */
using PaintDotNet;
using System;

namespace SynoVex
{
    [Serializable]
    public class TpfSaveConfigToken : SaveConfigToken
    {
        public override object Clone()
        {
            return new TpfSaveConfigToken(this);
        }

        public TpfSaveConfigToken()
        {
        }
        /// <summary>
        /// Copies nothing, because the class declares no fields.
        /// </summary>
        protected TpfSaveConfigToken(TpfSaveConfigToken copyMe)
        {
        }
    }
}
