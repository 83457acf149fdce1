/*
 * Names a string-to-object dictionary that keeps the XML serialization of its base.
 */
using System;

namespace OptionControls
{
    public class OptionDictionary : SerializableDictionary<String, Object>
    {
        public OptionDictionary()
        { }

        public OptionDictionary(OptionDictionary dictionary) : base(dictionary)
        { }
    }
}
