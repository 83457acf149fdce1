// Stand-in for the host program's plug-in loader: finds the effects and file types in the parts' assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PaintDotNet;
using PaintDotNet.Effects;

namespace PdnHost
{
    public sealed class PluginLoader
    {
        private readonly List<Assembly> assemblies = new List<Assembly>();
        private readonly List<string> errors = new List<string>();
        private List<Effect> effects;
        private List<FileType> fileTypes;
        private readonly object sync = new object();

        /// <summary>The folder that holds this program, and the parts beside it.</summary>
        public static string DefaultDirectory => Path.GetDirectoryName(new Uri(typeof(PluginLoader).Assembly.CodeBase).LocalPath);

        public PluginLoader() : this(DefaultDirectory) { }

        /// <summary>Loads every part assembly (NNN_*.dll) in the folder.</summary>
        public PluginLoader(string directory)
        {
            foreach (string file in Directory.GetFiles(directory, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!Regex.IsMatch(Path.GetFileName(file), @"^\d{3}_")) continue;
                try { assemblies.Add(Assembly.LoadFrom(file)); }
                catch (Exception e) { errors.Add(Path.GetFileName(file) + ": " + e.Message); }
            }
        }

        public IReadOnlyList<Assembly> Assemblies => assemblies;
        public IReadOnlyList<string> Errors => errors;

        private static IEnumerable<Type> TypesOf(Assembly a)
        {
            try { return a.GetTypes().Where(Loads); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null && Loads(t)); }
        }

        // Under Mono a type whose fields name a missing assembly (e.g. WPF's) fails when first looked into: the host skips it.
        private static bool Loads(Type t)
        {
            try { typeof(Effect).IsAssignableFrom(t); return true; }
            catch (TypeLoadException) { return false; }
        }

        private static bool Creatable(Type t) => !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Whether t is a creatable T; a type that can't be loaded (it names an assembly Mono lacks) is none.</summary>
        private static bool Is<T>(Type t)
        {
            try { return typeof(T).IsAssignableFrom(t) && Creatable(t); }
            catch (TypeLoadException) { return false; }
            catch (FileNotFoundException) { return false; }
        }

        /// <summary>One instance of every effect class the parts hold, as the host makes them for its menus.</summary>
        public IReadOnlyList<Effect> Effects
        {
            get
            {
                lock (sync) return effects ?? (effects = FindEffects());
            }
        }

        private List<Effect> FindEffects()
        {
            List<Effect> effects = new List<Effect>();
            foreach (Assembly a in assemblies)
                foreach (Type t in TypesOf(a).Where(Is<Effect>))
                {
                    try { effects.Add((Effect)Activator.CreateInstance(t)); }
                    catch (Exception e) { errors.Add(t.FullName + ": " + (e.InnerException ?? e).Message); }
                }
            return effects;
        }

        /// <summary>The file types: those the parts' factories hand out, then file type classes no factory made.</summary>
        public IReadOnlyList<FileType> FileTypes
        {
            get
            {
                lock (sync) return fileTypes ?? (fileTypes = FindFileTypes());
            }
        }

        private List<FileType> FindFileTypes()
        {
            List<FileType> fileTypes = new List<FileType>();
            foreach (Assembly a in assemblies)
            {
                Type[] types = TypesOf(a).ToArray();
                foreach (Type t in types.Where(Is<IFileTypeFactory>))
                {
                    try { fileTypes.AddRange(((IFileTypeFactory)Activator.CreateInstance(t)).GetFileTypeInstances()); }
                    catch (Exception e) { errors.Add(t.FullName + ": " + (e.InnerException ?? e).Message); }
                }
                foreach (Type t in types.Where(Is<FileType>))
                {
                    if (fileTypes.Any(f => f.GetType() == t)) continue;
                    try { fileTypes.Add((FileType)Activator.CreateInstance(t)); }
                    catch (Exception e) { errors.Add(t.FullName + ": " + (e.InnerException ?? e).Message); }
                }
            }
            return fileTypes;
        }

        /// <summary>A new instance of the effect with this menu name.</summary>
        public Effect CreateEffect(string name)
        {
            Effect e = Effects.FirstOrDefault(x => x.Name == name) ?? throw new ArgumentException("No effect named \"" + name + "\"");
            return (Effect)Activator.CreateInstance(e.GetType());
        }

        /// <summary>The file type that claims the file's extension for loading or saving.</summary>
        public FileType FindFileType(string path, bool forSaving)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return FileTypes.FirstOrDefault(f => f.SupportsExtension(ext) && (forSaving ? f.SupportsSaving : f.SupportsLoading))
                ?? throw new ArgumentException("No file type " + (forSaving ? "saves" : "loads") + " " + ext);
        }
    }
}
