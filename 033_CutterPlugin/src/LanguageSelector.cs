/*
 * Loads a numbered list of UI phrases for one language from an embedded localisation text
 * resource. In that resource, each language's block starts with a bracketed header line such as
 * [en-US] and runs until the next bracketed line. Phrases are then fetched by their position
 * within that block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CutterPlugin.Properties;

namespace CutterPlugin
{
    public class LanguageSelector
    {
        private readonly List<string> _phrases;

        public LanguageSelector(string language)
        {
            // An unknown language or an empty block falls back to the en-US block.
            _phrases = ReadLanguage(language);
            if (_phrases.Count == 0)
                _phrases = ReadLanguage("en-US");
        }

        private static List<string>  ReadLanguage(string language)
        {
            language = '[' + language + ']';

            var phrases = new List<string>();

            string[] localisation = Resources.localisation.Split(new[] { Environment.NewLine },
                StringSplitOptions.RemoveEmptyEntries);

            bool reading = false;

            foreach (var line in localisation)
            {
                // Phrases begin after the matching header. Empty lines are removed by the split,
                // so they never shift phrase indices.
                if (line == language && !reading)
                {
                    reading = true;
                    continue;
                }

                // Any later line starting with a bracket ends the block.
                if (line[0] == '[' && reading)
                    break;

                if (reading)
                    phrases.Add(line);
            }

            return phrases;
        } 

        public string this[int index]
        {
            get
            {
                // Out-of-range indices give a placeholder instead of throwing.
                if (_phrases == null || _phrases.Count == 0 || index < 0 || index >= _phrases.Count)
                    return "???";

                return _phrases[index];
            }
        } 
    }
}
