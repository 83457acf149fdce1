/*
 * Configuration dialog for the smudge effect. It sets the window title and the OK/Cancel buttons,
 * and points tempImageLocation at TRSM.bmp in the user's temp folder. It then fills a new
 * EffectPluginConfigToken with a save flag and a path to Brush.exe beside the running assembly.
 * The plugin reads that token when rendering and, if the flag is set, loads the temp bitmap onto
 * the output.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace SolroTia
{
    public partial class CalveRoDialog : EffectConfigDialog
	{
        public string tempImageLocation;
        public string tempGrabLocation;

        /// <summary>
        /// Returns the folder of the executing assembly with a trailing backslash, so
        /// C:\Plugins\X.dll becomes C:\Plugins\ and a file name can be appended directly.
        /// </summary>
        private System.String getappPath()
        {
            // Get the application directory
            string sPath;
            sPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            sPath = System.IO.Path.GetFullPath(sPath);

            sPath = System.IO.Path.GetDirectoryName(sPath);
            sPath += "\\";
            return sPath;
        }

        public CalveRoDialog()
            : base()
        {
            InitializeComponent();
            // GetTempPath ends with a separator, so plain concatenation gives a valid file path.
            // The plugin rebuilds this same path when it renders.
            tempImageLocation = System.IO.Path.GetTempPath() + "TRSM.bmp";

            base.Text = WelreTiaPlugin.StaticName;
            base.AcceptButton = this.button_Ok;
            base.CancelButton = this.button_Cancel;
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken();
        }

        protected override void InitTokenFromDialog()
        {

            // A fresh token replaces any earlier one, so only Save and Object come from the
            // dialog.
            theEffectToken = new EffectPluginConfigToken();
            EffectPluginConfigToken effectToken = (EffectPluginConfigToken)base.EffectToken;
            effectToken.Save = savebool;
            effectToken.Object = this.appPath + "Brush.exe";
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken effectToken1 = (EffectPluginConfigToken)effectToken;
        }
    }
}
