/*
 * Defines a configurable Paint.NET effect whose rendering copies source pixels unchanged, with
 * options kept in a dialog and a per-context registry key. When the Extended setting under
 * AnimateIt.Effect is on, the static constructor reorders the host's private file-type list by
 * reflection. Entries whose names start with AGIF and APNG are moved ahead of GIF and PNG.
 * GetInstalledFileTypes does the reflection and returns the host's own array, so the in-place swap
 * changes the host's list rather than a copy.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;
using System.Reflection;

namespace Effects
{
    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public sealed class WhatIsItEffect : EffectWithContext
    {
        /***************************************************************************/
        static WhatIsItEffect()
        {
            // Runs once before the type is first used. With the setting off (default false),
            // nothing is reordered and nothing is logged.
            if (!ControlExtensions.Ui.EnvironmentGetBool("AnimateIt.Effect", "Extended", /*default*/false)) return;
            bool foundGif = false;
            bool foundPng = false;
            FileType[] fileTypes = GetInstalledFileTypes();
            if (fileTypes != null)
            {
                int idx1 = -1; // "GIF"
                int idx2 = -1; // "AGIF"
                int idx3 = -1; // "PNG"
                int idx4 = -1; // "APNG"
                // GIF and PNG are matched exactly, while AGIF and APNG are matched as prefixes,
                // and the last matching index wins. For example, [BMP, GIF, PNG, AGIF…] gives idx1
                // = 1 and idx2 = 3, so those two swap.
                for (int i = 0; i < fileTypes.Length; i++)
                {
                    if (fileTypes[i].Name == "GIF") idx1 = i;
                    if (fileTypes[i].Name.StartsWith("AGIF")) idx2 = i;
                    if (fileTypes[i].Name == "PNG") idx3 = i;
                    if (fileTypes[i].Name.StartsWith("APNG")) idx4 = i;
                }
                // A swap happens only when the plain type comes first. If AGIF already precedes
                // GIF, the flag stays false and "not swapped" is logged, although AGIF is already
                // ahead.
                if (idx1 >= 0
                    && idx2 >= 0
                    && idx1 < idx2)
                {
                    // switch order so AGIF will be picked instead of GIF:
                    FileType rpl = fileTypes[idx1];
                    fileTypes[idx1] = fileTypes[idx2];
                    fileTypes[idx2] = rpl;
                    foundGif = true;
                }
                if (idx3 >= 0
                    && idx4 >= 0
                    && idx3 < idx4)
                {
                    // switch order so APNG will be picked instead of PNG:
                    FileType rpl = fileTypes[idx3];
                    fileTypes[idx3] = fileTypes[idx4];
                    fileTypes[idx4] = rpl;
                    foundPng = true;
                }
            }
            ControlExtensions.Ui.Test(foundGif ? "GIF swapped" : "GIF not swapped");
            ControlExtensions.Ui.Test(foundPng ? "PNG swapped" : "PNG not swapped");
        }
        /***************************************************************************/

        public static FileType[] GetInstalledFileTypes()
        {
            // Checks the same setting again, so other callers also get null when it is off. Every
            // failure below is logged through Ui.Test and ends in null.
            if (!ControlExtensions.Ui.EnvironmentGetBool("AnimateIt.Effect", "Extended", /*default*/false)) return null;
            try
            {
                // The two type names are tried in turn; the lookup ignores case and returns null
                // instead of throwing when a name is not found.
                Type fileTypesType = GetTypeFromName("PaintDotNet.Data.FileTypes", "PaintDotNet");
                if (fileTypesType == null) fileTypesType = GetTypeFromName("PaintDotNet.FileTypes", "PaintDotNet");
                if (fileTypesType == null)
                {
                    ControlExtensions.Ui.Test("PaintDotNet[.Data].FileTypes not found");
                }
                else
                {
                    // get hidden static variable FileTypes.collection:
                    FieldInfo fileTypesCollectionField = fileTypesType.GetField("collection", BindingFlags.Static | BindingFlags.NonPublic);
                    if (fileTypesCollectionField == null)
                    {
                        ControlExtensions.Ui.Test("field 'collection' not found in FileTypes");
                    }
                    else
                    {
                        // get value of hidden static variable FileTypes.collection:
                        object fileTypesCollectionObject = fileTypesCollectionField.GetValue(null);
                        // When the static field is still empty, LoadFileTypes is invoked and its
                        // result is stored in the field, so later reads of the field see this same
                        // collection.
                        if (fileTypesCollectionObject == null)
                        {
                            // retrieve fileTypes, create collection object and assign it to the variable:
                            MethodInfo loadFileTypesMethodInfo = fileTypesType.GetMethod("LoadFileTypes", BindingFlags.Static | BindingFlags.NonPublic);
                            if (loadFileTypesMethodInfo == null)
                            {
                                ControlExtensions.Ui.Test("Could not get method LoadFileTypes");
                            }
                            else
                            {
                                fileTypesCollectionObject = loadFileTypesMethodInfo.Invoke(null, null);
                                if (fileTypesCollectionObject == null)
                                {
                                    ControlExtensions.Ui.Test("LoadFileTypes() did not return an object");
                                }
                                else
                                {
                                    fileTypesCollectionField.SetValue(null, fileTypesCollectionObject);
                                }
                            }
                        }
                        if (fileTypesCollectionObject != null)
                        {
                            // get the internal array of PDN file types:
                            FieldInfo fileTypesField = fileTypesCollectionObject.GetType().GetField("fileTypes", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (fileTypesField == null)
                            {
                                ControlExtensions.Ui.Test("field 'fileTypes' not found in FileTypeCollection");
                            }
                            else
                            {
                                // The cast below hands back the host's array itself, not a copy,
                                // so a change to its order is seen through the host's collection.
                                object fileTypesObject = fileTypesField.GetValue(fileTypesCollectionObject);
                                if (fileTypesObject == null)
                                {
                                    ControlExtensions.Ui.Test("field 'fileTypes' has no value");
                                }
                                else
                                {
                                    // finish:
                                    return (FileType[])fileTypesObject;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any reflection or cast failure, such as an invocation error or a field of
                // another type, is caught here and reported by its message only.
                ControlExtensions.Ui.Test("Exception: " + exc.Message);
            }
            return null;
        }
        /***************************************************************************/
        private static Type GetTypeFromName(string typeName, string assemblyName)
        {
            // Builds an assembly-qualified name such as "PaintDotNet.FileTypes,PaintDotNet".
            string name = typeName + "," + assemblyName;
            return Type.GetType(name, false, true);
        }
        /***************************************************************************/
        public WhatIsItEffect()
            : base(typeof(WhatIsItEffect), Properties.Resources.EffectIcon32, EffectFlags.Configurable)
        {
            // initial miscellaneous option setting:
            try
            {
                // The per-context key is created with AutoPlayLastSaved set to true only when the
                // key is missing, so an existing key's values are left as they are. Any registry
                // error is ignored and construction still completes.
                Microsoft.Win32.RegistryKey locKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(EffectRegistryName);
                if (locKey == null)
                {
                    locKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(EffectRegistryName);
                    if (locKey != null)
                    {
                        locKey.SetValue("AutoPlayLastSaved", true);
                    }
                }
                // Closes the key whether it was opened or newly created; nothing is read from it.
                if (locKey != null)
                {
                    locKey.Close();
                }
            }
            catch
            {
            }
        }

        private String EffectRegistryName
        {
            get
            {
                // The path depends on Context.Id, so each context gets its own key under
                // HKEY_CURRENT_USER.
                return (@"Software\Paint.NET\OptionBasedEffects\" + Context.Id);
            }
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            // The dialog title is the text mapped from the class name, the same key the base
            // constructor uses for the effect's name.
            return new WhatIsItDialog(Context, Context.MapKeyToText(ClassType.Name));
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            // Copies each rectangle in rois from startIndex to startIndex + length - 1 from source
            // to destination at the same location, so the output equals the input. For example,
            // startIndex 2 with length 3 covers rois[2] to rois[4].
            for (int i = startIndex; i < startIndex + length; i++)
            {
                dstArgs.Surface.CopySurface(srcArgs.Surface, rois[i].Location, rois[i]);
            }
        }
    }
}
