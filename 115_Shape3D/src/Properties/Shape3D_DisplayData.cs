/*
 * Keeps per-user display settings for the Shape3D dialog in the .NET application settings store. A
 * single synchronized instance, Default, is shared by all callers. Each typed property reads and
 * writes the store entry that has its own name. Until saved values are loaded, the values declared
 * in the DefaultSettingValue attributes apply.
 */
using System.Configuration;
using System.Drawing;

namespace Shape3D.Properties
{
    /// <summary>
    /// The dialog's saved window size, position and splitter distance.
    /// </summary>
    internal sealed class Shape3D_DisplayData : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that access from several threads is serialized.
        /// </summary>
        private static Shape3D_DisplayData defaultInstance = (Shape3D_DisplayData)Synchronized(new Shape3D_DisplayData());

        public static Shape3D_DisplayData Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size Shape3DClientSize
        {
            // The indexer key must equal the property name, because ApplicationSettingsBase files
            // each setting under the name of the property that carries the attribute.
            get { return (Size)this["Shape3DClientSize"]; }
            set { this["Shape3DClientSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point Shape3DLocation
        {
            get { return (Point)this["Shape3DLocation"]; }
            set { this["Shape3DLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Shape3DSplitterDistance
        {
            get { return (int)this["Shape3DSplitterDistance"]; }
            set { this["Shape3DSplitterDistance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Shape3DWinPosSize
        {
            get { return (bool)this["Shape3DWinPosSize"]; }
            set { this["Shape3DWinPosSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Shape3DDisplaySettingsRead
        {
            get { return (bool)this["Shape3DDisplaySettingsRead"]; }
            set { this["Shape3DDisplaySettingsRead"] = value; }
        }
    }
}
