/*
 * Caches one localization context per id and maps text keys to translated strings read lazily from
 * a .dlc file next to the context's assembly. GetContext creates or returns the shared instance,
 * the first MapKeyToText call loads the dictionary for the current UI culture through
 * Ui.ReadDictionary, and later calls look keys up in it, falling back to a default text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ControlExtensions
{
    public class ControlContext
    {
        /// <summary>
        /// Shared by all callers. The first GetContext for an id fixes its assembly and dlc name,
        /// and later calls with other values get the cached context unchanged.
        /// </summary>
        private static Dictionary<string, ControlContext> _contexts = new Dictionary<string, ControlContext>();

        private Dictionary<string, string> contextDictionary = null;

        public string Id { get; private set; }
        public Assembly Assembly { get; private set; }
        public string DlcName { get; private set; }

        internal ControlContext(string name, Assembly assembly, string dlcName)
        {
            Id = name;
            Assembly = assembly;
            DlcName = dlcName;
        }

        public static ControlContext GetContext(string id, Assembly assembly, string dlcName)
        {
            ControlContext context;
            if (!_contexts.TryGetValue(id, out context))
            {
                Ui.Test("GetContext: " + id + ": " + assembly.Location);
                context = new ControlContext(id, assembly, dlcName);
                _contexts[id] = context;
            }
            return context;
        }

        public static ControlContext GetContext(Type type)
        {
            return GetContext(type.Name, type.Assembly, null);
        }
        
        private Dictionary<string, string> ReadDictionary(string language, Assembly assembly)
        {
            const string line = "library";
            Ui.MapKeyToText(line);
            string dllFilename = assembly.Location;
            string dlcFilename;
            // Without a dlc name the file sits beside the dll with a .dlc extension; otherwise it
            // is named after the dlc name in that directory.
            if (string.IsNullOrEmpty(DlcName))
                dlcFilename = Path.ChangeExtension(dllFilename, ".dlc");
            else
                dlcFilename = Path.Combine(Path.GetDirectoryName(dllFilename), DlcName + ".dlc");
            return Ui.ReadDictionary(language, dllFilename, dlcFilename);
        }

        public string MapKeyToText(string key, string defaultText)
        {
            // Loaded once, with the culture that is current at first use, so a later culture
            // change does not reload it.
            if (contextDictionary == null)
                contextDictionary = ReadDictionary(CultureInfo.CurrentUICulture.Name, Assembly);

            string text;
            if (!contextDictionary.TryGetValue(key, out text))
                return defaultText;
            return text;
        }

        public string MapKeyToText(string key)
        {
            return MapKeyToText(key, key);
        }

        /// <summary>
        /// If string.Format throws, for example when the text contains {1} but only one argument is
        /// given, the unformatted text is returned instead.
        /// </summary>
        public string MapKeyToTextF(string key, params object[] args)
        {
            string format = MapKeyToText(key);
            try
            {
                format = string.Format(format, args);
            }
            catch
            {
            }
            return format;
        }
    }
}
