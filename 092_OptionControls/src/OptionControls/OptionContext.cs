/*
 * Provides per-id access to localized text and typed settings read from a ".dlc" file linked to an
 * assembly. Instances are created and cached by the static GetContext overloads, so every later
 * call with the same id returns the first context, whatever assembly or DLC name it passes. Each
 * context loads its dictionary lazily on the first lookup, using the current UI culture at that
 * moment, and keeps it afterwards. Typed lookups fall back to the caller's default when a key is
 * missing, does not parse, or is out of range.
 */
using PaintDotNet;
using System;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>Get and set context-specific resources or values. To get an instance of this class, call OptionContext.GetContext.</summary>
    public class OptionContext
    {

    #region Arbitrary data

        /// <summary>String associated with constructed context.</summary>
        public string Id { get; private set; }

        #endregion

    #region Save and load methods

        public Assembly Assembly { get; private set; }
        public string DlcName { get; private set; }

        /// <summary>
        /// Null until the first lookup. Each Map and Get method loads it on first use, so a later
        /// change of UI culture does not reload it.
        /// </summary>
        private Dictionary<string, string> contextDictionary;

        private Dictionary<string, string> ReadDictionary(string language, Assembly assembly)
        {
            Ui.MapKeyToText("library");
            string assemblyLocation = assembly.Location;
            string dlcLocation;
            // With no DLC name, the file sits beside the assembly, so "Foo.dll" reads "Foo.dlc".
            // With a DLC name set, the file name comes from DlcName and sits in the assembly's folder.
            if (string.IsNullOrEmpty(DlcName)) {
                dlcLocation = System.IO.Path.ChangeExtension(assemblyLocation, ".dlc");
            } else {
                dlcLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assemblyLocation), DlcName + ".dlc");
            }
            return Ui.ReadDictionary(language, assemblyLocation, dlcLocation);
        }

        #endregion

    #region Queries

        public string Configuration(string configKey)
        {
            // The configuration entry is a semicolon list of key=value pairs, with environment
            // variables expanded before splitting.
            string configString = MapKeyToText(Id + ".Configuration", "");
            if (!string.IsNullOrEmpty(configString))
            {
                configString = Environment.ExpandEnvironmentVariables(configString);
                if (!string.IsNullOrEmpty(configString))
                {
                    foreach(string configEntry in configString.Split(';'))
                    {
                        // Splits only at the first '=', so "a=1;b=x=y" gives "x=y" for key "b".
                        // Entries without '=' are skipped, keys match exactly and
                        // case-sensitively, and the first match wins.
                        string[] configEntryParts = configEntry.Split(new char[] { '=' }, 2);
                        if ((configEntryParts.Length == 2) && (configEntryParts[0] == configKey))
                        {
                            return configEntryParts[1];
                        }
                    }
                }
            }
            // An empty string means the key was not found or no configuration entry exists.
            return "";
        }

        public bool ConfigurationBool(string configKey, bool defaultValue)
        {
            // An empty or unparseable entry fails bool.TryParse and yields defaultValue. "true"
            // and "False" parse in any letter case.
            if (bool.TryParse(Configuration(configKey), out bool defaultBool))
                return defaultBool;
            return defaultValue;
        }

        /// <summary>Return resource or default string.</summary>
        public string MapKeyToText(string key, string defaultText)
        {
            if (contextDictionary == null)
            {
                contextDictionary = ReadDictionary(CultureInfo.CurrentUICulture.Name, Assembly);
            }
            var found = contextDictionary.TryGetValue(key, out var resultText);
            if (found)
                return resultText;
            return defaultText;
        }

        /// <summary>
        /// The key doubles as the default, so a missing resource shows the raw key text.
        /// </summary>
        public string MapKeyToText(string key) { return MapKeyToText(key, key); }

        /// <summary>Return formatted resource or default string.</summary>
        public string MapKeyWithDefaultToFormattedText(string key, string defaultText, params object[] args)
        {
            string text = MapKeyToText(key, defaultText);
            
            // If the text does not fit the arguments, for example "{1}" with one argument, the
            // FormatException is swallowed and the unformatted text is returned.
            try 
            {
                text = string.Format(text, args);
            }
            catch (Exception) {}

            return text;
        }

        /// <summary>Return resource string parameterized by supplied objects.</summary>
        public string MapKeyToFormattedText(string key, params object[] args) { return MapKeyWithDefaultToFormattedText(key, key, args); }

        public bool MapKeyToBool(string key, bool defaultBool)
        {
            if (contextDictionary == null)
            {
                contextDictionary = ReadDictionary(CultureInfo.CurrentUICulture.Name, Assembly);
            }
            if (!contextDictionary.TryGetValue(key, out var resultText))
                return defaultBool;
            if (!bool.TryParse(resultText, out bool resultBool))
                return defaultBool;
            return resultBool;
        }

        /// <summary>Return resource integer within range or default int.</summary>
        public int MapKeyToInt32(string key, int defaultInt32, int minInt32, int maxInt32)
        {
            if (contextDictionary == null)
            {
                contextDictionary = ReadDictionary(CultureInfo.CurrentUICulture.Name, Assembly);
            }
            if (!contextDictionary.TryGetValue(key, out var resultText))
                return defaultInt32;
            if (!int.TryParse(resultText, out int resultInt32))
                return defaultInt32;
            // The bounds are inclusive and out-of-range values are not clamped: with min 0 and max
            // 10, "12" gives defaultInt32.
            if ((resultInt32 < minInt32) || (resultInt32 > maxInt32))
                return defaultInt32;
            return resultInt32;
        }

        /// <summary>Return resource double within range or default double.</summary>
        public double GetDefaultDouble(string key, double defaultDouble, double minDouble, double maxDouble)
        {
            if (contextDictionary == null)
            {
                contextDictionary = ReadDictionary(CultureInfo.CurrentUICulture.Name, Assembly);
            }
            if (!contextDictionary.TryGetValue(key, out var resultText))
                return defaultDouble;
            // Parses with the current culture's number format, so a decimal separator that culture
            // does not use fails the parse and yields the default.
            if (!double.TryParse(resultText, out double resultDouble))
                return defaultDouble;
            if ((resultDouble < minDouble) || (resultDouble > maxDouble))
                return defaultDouble;
            return resultDouble;
        }

        #endregion

    #region Constructors
 
        /// <summary>
        /// Internal, so code outside this assembly gets contexts only through GetContext and its
        /// cache.
        /// </summary>
        internal OptionContext(string name, Assembly assembly, string dlcName)
        {
            Id = name;
            Assembly = assembly;
            DlcName = dlcName;
        }

    #endregion

    #region Conversion and equality operations
   
        public override string ToString()
        {
            return "{Id=" + Id + "}";
        }

        #endregion

    // Context creation operation

    #region Associate contexts with Id strings

        /// <summary>Accumulate created option contexts in case context set by name.</summary>
        private static Dictionary<string, OptionContext> _contexts = new Dictionary<string, OptionContext>();

        public static OptionContext GetContext(string id, Assembly assembly, string dlcName)
        {
            // The id alone is the cache key. The assembly and dlcName matter only on the first
            // call for that id.
            if (!_contexts.TryGetValue(id, out var context))
            {
                ControlExtensions.Ui.Test($"GetContext: {id}: {assembly.Location}");
                context = new OptionContext(id, assembly, dlcName);
                _contexts[id] = context;
            }
            return context;
        }

        public static OptionContext GetContext(string id, Assembly assembly) { return GetContext(id, assembly, null); }
        /// <summary>
        /// The calling assembly is the one that calls this overload. That assembly is passed on; it
        /// is not resolved again in the inner overload.
        /// </summary>
        public static OptionContext GetContext(string id) { return GetContext(id, Assembly.GetCallingAssembly(), null); }
        public static OptionContext GetContext() 
        {
            var assembly = Assembly.GetCallingAssembly();
            // The id is the calling assembly's simple name, without version or culture.
            string name = assembly.GetName().Name;
            return GetContext(name, assembly, null);
        }
        public static OptionContext GetContext(Type type) 
        {
            // Keys by the type's short Name, so types with the same name in different namespaces
            // share one context.
            return GetContext(type.Name, type.Assembly, null); 
        }

        #endregion
    }
}
