using System;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Effects;
using PelbeBex;

namespace Planetoid
{
    /// <summary>
    /// Edits every field of the token: a check box and a colour button per layer, a DoubleTrack per
    /// pair of layer settings, the RollerBallTR for the light (ring = focus, rotation, tilt) and a
    /// DoubleTrack for light intensity and lens focal length. The effect writes its progress into
    /// this form's Tag (it finds the form by its Name), and a timer shows it on the progress bar.
    /// </summary>
    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        private CheckBox hideOcean, hideShallow, hideLand, hideForest, hideMountain, hideLowCloud, hideHighCloud, render3D;
        private Button oceanColor, landColor, forestColor, mountainColor, lowCloudColor, highCloudColor;
        private DoubleTrack shallowSizeFrequency, shallowSharpnessOpacity, landSizeFrequency, forestSizeFrequency, mountainSizeFrequency;
        private DoubleTrack lowcloudCoverageFrequency, lowcloudDensityPersistence, highcloudCoverageFrequency, highcloudDensityPersistence;
        private DoubleTrack lightIntensityLens;
        private RollerBallTR light;
        private ComboBox aaLevel;
        private ProgressBar progress;
        private Timer progressTimer;
        private Button buttonOK, buttonCancel;

        /// <summary>
        /// Set while the controls are filled from a token, so their change events don't write a
        /// half-filled dialog back.
        /// </summary>
        private bool loading;

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken();
        }

        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            loading = true;

            hideOcean.Checked = token.token_hideOcean;
            hideShallow.Checked = token.token_hideShallow;
            hideLand.Checked = token.token_hideLand;
            hideForest.Checked = token.token_hideForest;
            hideMountain.Checked = token.token_hideMountain;
            hideLowCloud.Checked = token.token_hideLowCloud;
            hideHighCloud.Checked = token.token_hideHighCloud;

            oceanColor.BackColor = token.token_OceanColor;
            landColor.BackColor = token.token_LandColor;
            forestColor.BackColor = token.token_ForestColor;
            mountainColor.BackColor = token.token_MountainColor;
            lowCloudColor.BackColor = token.token_LowCloudColor;
            highCloudColor.BackColor = token.token_HighCloudColor;

            shallowSizeFrequency.TopValue = token.token_shallowSize;
            shallowSizeFrequency.BottomValue = token.token_shallowFrequency;
            shallowSharpnessOpacity.TopValue = token.token_shallowSharpness;
            shallowSharpnessOpacity.BottomValue = token.token_shallowOpacity;
            landSizeFrequency.TopValue = token.token_landSize;
            landSizeFrequency.BottomValue = token.token_landFrequency;
            forestSizeFrequency.TopValue = token.token_forestSize;
            forestSizeFrequency.BottomValue = token.token_forestFrequency;
            mountainSizeFrequency.TopValue = token.token_mountainSize;
            mountainSizeFrequency.BottomValue = token.token_mountainFrequency;
            lowcloudCoverageFrequency.TopValue = token.token_lowcloudCoverage;
            lowcloudCoverageFrequency.BottomValue = token.token_lowcloudFrequency;
            lowcloudDensityPersistence.TopValue = token.token_lowcloudDensity;
            lowcloudDensityPersistence.BottomValue = token.token_lowcloudPersistence;
            highcloudCoverageFrequency.TopValue = token.token_highcloudCoverage;
            highcloudCoverageFrequency.BottomValue = token.token_highcloudFrequency;
            highcloudDensityPersistence.TopValue = token.token_highcloudDensity;
            highcloudDensityPersistence.BottomValue = token.token_highcloudPersistence;

            render3D.Checked = token.token_render3D;
            light.Ring = (float)token.token_LightFocus;
            light.Rotation = (float)token.token_LightRotation;
            light.Tilt = (float)token.token_LightTilt;
            lightIntensityLens.TopValue = token.token_LightIntensity;
            lightIntensityLens.BottomValue = (int)token.token_LensFocalLength;
            aaLevel.SelectedIndex = token.token_AALevel;

            loading = false;
        }

        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)theEffectToken;

            token.token_hideOcean = hideOcean.Checked;
            token.token_hideShallow = hideShallow.Checked;
            token.token_hideLand = hideLand.Checked;
            token.token_hideForest = hideForest.Checked;
            token.token_hideMountain = hideMountain.Checked;
            token.token_hideLowCloud = hideLowCloud.Checked;
            token.token_hideHighCloud = hideHighCloud.Checked;

            token.token_OceanColor = oceanColor.BackColor;
            token.token_LandColor = landColor.BackColor;
            token.token_ForestColor = forestColor.BackColor;
            token.token_MountainColor = mountainColor.BackColor;
            token.token_LowCloudColor = lowCloudColor.BackColor;
            token.token_HighCloudColor = highCloudColor.BackColor;

            token.token_shallowSize = shallowSizeFrequency.TopValue;
            token.token_shallowFrequency = shallowSizeFrequency.BottomValue;
            token.token_shallowSharpness = shallowSharpnessOpacity.TopValue;
            token.token_shallowOpacity = shallowSharpnessOpacity.BottomValue;
            token.token_landSize = landSizeFrequency.TopValue;
            token.token_landFrequency = landSizeFrequency.BottomValue;
            token.token_forestSize = forestSizeFrequency.TopValue;
            token.token_forestFrequency = forestSizeFrequency.BottomValue;
            token.token_mountainSize = mountainSizeFrequency.TopValue;
            token.token_mountainFrequency = mountainSizeFrequency.BottomValue;
            token.token_lowcloudCoverage = lowcloudCoverageFrequency.TopValue;
            token.token_lowcloudFrequency = lowcloudCoverageFrequency.BottomValue;
            token.token_lowcloudDensity = lowcloudDensityPersistence.TopValue;
            token.token_lowcloudPersistence = lowcloudDensityPersistence.BottomValue;
            token.token_highcloudCoverage = highcloudCoverageFrequency.TopValue;
            token.token_highcloudFrequency = highcloudCoverageFrequency.BottomValue;
            token.token_highcloudDensity = highcloudDensityPersistence.TopValue;
            token.token_highcloudPersistence = highcloudDensityPersistence.BottomValue;

            token.token_render3D = render3D.Checked;
            token.token_LightFocus = light.Ring;
            token.token_LightRotation = light.Rotation;
            token.token_LightTilt = light.Tilt;
            token.token_LightIntensity = lightIntensityLens.TopValue;
            token.token_LensFocalLength = lightIntensityLens.BottomValue;
            token.token_AALevel = aaLevel.SelectedIndex;
        }

        private void Changed()
        {
            if (!loading)
            {
                FinishTokenUpdate();
            }
        }

        private CheckBox AddCheck(string text, int x, int y)
        {
            CheckBox box = new CheckBox { Text = text, Location = new Point(x, y), AutoSize = true, BackColor = Color.Transparent };
            box.CheckedChanged += (s, e) => Changed();
            Controls.Add(box);
            return box;
        }

        private Button AddColor(string text, int x, int y)
        {
            Button button = new Button { Text = text, Location = new Point(x, y), Size = new Size(110, 23), UseVisualStyleBackColor = false };
            button.Click += (s, e) =>
            {
                using (ColorDialog dialog = new ColorDialog { Color = button.BackColor, FullOpen = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        button.BackColor = dialog.Color;
                        Changed();
                    }
                }
            };
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// A DoubleTrack for two settings, labelled top and bottom, each with its range and the
        /// token's default as the reset value.
        /// </summary>
        private DoubleTrack AddTrack(string top, string bottom, int x, int y, int topMin, int topMax, int topDefault, int bottomMin, int bottomMax, int bottomDefault)
        {
            Controls.Add(new Label { Text = top + "\n" + bottom, Location = new Point(x, y + 6), Size = new Size(90, 40), BackColor = Color.Transparent });
            DoubleTrack track = new DoubleTrack { Location = new Point(x + 90, y) };
            track.TopMax = topMax;
            track.TopMin = topMin;
            track.TopDefault = topDefault;
            track.BottomMax = bottomMax;
            track.BottomMin = bottomMin;
            track.BottomDefault = bottomDefault;
            track.ValueChanged += sender => Changed();
            Controls.Add(track);
            return track;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            EffectPluginConfigToken d = new EffectPluginConfigToken();

            // Terrain, left column.
            hideOcean = AddCheck("Hide ocean", 10, 10);
            oceanColor = AddColor("Ocean colour", 300, 8);
            hideShallow = AddCheck("Hide shallows", 10, 40);
            shallowSizeFrequency = AddTrack("Size", "Frequency", 10, 62, 0, 100, d.token_shallowSize, 1, 100, d.token_shallowFrequency);
            shallowSharpnessOpacity = AddTrack("Sharpness", "Opacity", 10, 114, 0, 100, d.token_shallowSharpness, 0, 255, d.token_shallowOpacity);
            hideLand = AddCheck("Hide land", 10, 176);
            landColor = AddColor("Land colour", 300, 174);
            landSizeFrequency = AddTrack("Size", "Frequency", 10, 198, 0, 100, d.token_landSize, 1, 100, d.token_landFrequency);
            hideForest = AddCheck("Hide forest", 10, 260);
            forestColor = AddColor("Forest colour", 300, 258);
            forestSizeFrequency = AddTrack("Size", "Frequency", 10, 282, 0, 100, d.token_forestSize, 1, 100, d.token_forestFrequency);
            hideMountain = AddCheck("Hide mountains", 10, 344);
            mountainColor = AddColor("Mountain colour", 300, 342);
            mountainSizeFrequency = AddTrack("Size", "Frequency", 10, 366, 0, 100, d.token_mountainSize, 1, 100, d.token_mountainFrequency);

            // Clouds and the 3D view, right column.
            hideLowCloud = AddCheck("Hide low clouds", 440, 10);
            lowCloudColor = AddColor("Low cloud colour", 730, 8);
            lowcloudCoverageFrequency = AddTrack("Coverage", "Frequency", 440, 32, 0, 100, d.token_lowcloudCoverage, 1, 100, d.token_lowcloudFrequency);
            lowcloudDensityPersistence = AddTrack("Density", "Persistence", 440, 84, 0, 100, d.token_lowcloudDensity, 0, 100, d.token_lowcloudPersistence);
            hideHighCloud = AddCheck("Hide high clouds", 440, 146);
            highCloudColor = AddColor("High cloud colour", 730, 144);
            highcloudCoverageFrequency = AddTrack("Coverage", "Frequency", 440, 168, 0, 100, d.token_highcloudCoverage, 1, 100, d.token_highcloudFrequency);
            highcloudDensityPersistence = AddTrack("Density", "Persistence", 440, 220, 0, 100, d.token_highcloudDensity, 0, 100, d.token_highcloudPersistence);
            render3D = AddCheck("Render 3D", 440, 282);
            Controls.Add(new Label { Text = "Light: ring = focus,\nball = rotation and tilt", Location = new Point(440, 310), Size = new Size(140, 40), BackColor = Color.Transparent });
            light = new RollerBallTR { Location = new Point(590, 304) };
            light.ValueChanged += sender => Changed();
            Controls.Add(light);
            Controls.Add(new Label { Text = "Edge fade", Location = new Point(770, 310), AutoSize = true, BackColor = Color.Transparent });
            aaLevel = new ComboBox { Location = new Point(770, 330), Size = new Size(100, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            aaLevel.Items.AddRange(new object[] { "Off", "4x Decimators", "Scale 4x", "Scale 16x" });
            aaLevel.SelectedIndexChanged += (s, e) => Changed();
            Controls.Add(aaLevel);
            lightIntensityLens = AddTrack("Light intensity", "Focal length", 440, 414, 0, 100, d.token_LightIntensity, 1, 200, (int)d.token_LensFocalLength);

            progress = new ProgressBar { Location = new Point(10, 480), Size = new Size(680, 23), Minimum = 0, Maximum = 100 };
            Controls.Add(progress);
            progressTimer = new Timer { Interval = 100, Enabled = true };
            progressTimer.Tick += (s, e) =>
            {
                int value;
                if (Tag != null && int.TryParse(Tag.ToString(), out value))
                {
                    progress.Value = Math.Max(0, Math.Min(100, value));
                }
            };

            buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(700, 480), Size = new Size(75, 23) };
            buttonOK.Click += (s, e) => { FinishTokenUpdate(); DialogResult = DialogResult.OK; Close(); };
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(785, 480), Size = new Size(75, 23) };
            buttonCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            BackgroundImage = Properties.Resources.SteamPunk;
            ClientSize = new Size(880, 515);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EffectPluginConfigDialog";
            Text = "Planetoid";
            FormClosed += (s, e) => progressTimer.Dispose();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
