/*
 * Shows a live webcam preview in a dialog, lets the user pick a device, capture format, self-timer
 * delay and stretch option, and captures a frame to a temp bitmap on demand. The Capture button
 * arms timer1, whose ticks blink the lamp in panel2 and then call Selfeez.GetFrame. After that,
 * saver is set and FinishTokenUpdate runs, so InitTokenFromDialog writes Save = true into the
 * token that EffectPlugin reads. InitDialogFromToken resets saver, so a token only carries Save
 * after a capture in the current dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PaintDotNet.Effects;
using ElraNix.Properties;

namespace ElraNix
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        private bool save = false;
        public bool Save
        {
            get
            {
                return save;
            }
            set
            {
                save = value;
            }
        }
        private bool stretch = false;
        public bool Stretch
        {
            get
            {
                return stretch;
            }
            set
            {
                stretch = value;
            }
        }


        public EffectPluginConfigToken(bool save, bool stretch)
        {
            this.save = save;
            this.stretch = stretch;
        }

        /// <summary>
        /// The copy constructor backs Clone so the host's token copies keep both flags.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.save = copyMe.Save;
            this.stretch = copyMe.Stretch;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }

    public class EffectPluginConfigDialog : EffectConfigDialog
    {
        /// <summary>
        /// True only while a capture window is connected and previewing; Capture, Set Resolution
        /// and Quit check it before touching the camera.
        /// </summary>
        private bool active = false;
        private Button SetSize;
        private ComboBox DV;
        private CheckBox Stretcher;
        private ComboBox SelfTimer;
        private Timer timer1;
        private IContainer components;
        /// <summary>
        /// Set only after a frame has been saved, and copied into the token's Save flag.
        /// </summary>
        private bool saver;
        private Panel panel1;
        private new Button buttonOK;
        private new Button buttonCancel;
        private Panel panel2;

        /// <summary>
        /// Designer layout: panel1 (320x240) marks where the capture window is placed, and panel2
        /// holds the lamp drawn by showlight.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SetSize = new System.Windows.Forms.Button();
            this.DV = new System.Windows.Forms.ComboBox();
            this.Stretcher = new System.Windows.Forms.CheckBox();
            this.SelfTimer = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(269, 330);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(81, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Quit";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(17, 329);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(81, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "Capture";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(24, 17);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(320, 240);
            this.panel1.TabIndex = 3;
            // 
            // SetSize
            // 
            this.SetSize.Location = new System.Drawing.Point(132, 330);
            this.SetSize.Name = "SetSize";
            this.SetSize.Size = new System.Drawing.Size(103, 24);
            this.SetSize.TabIndex = 4;
            this.SetSize.Text = "Set Resolution";
            this.SetSize.UseVisualStyleBackColor = true;
            this.SetSize.Click += new System.EventHandler(this.button1_Click);
            // 
            // DV
            // 
            this.DV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DV.FormattingEnabled = true;
            this.DV.Location = new System.Drawing.Point(15, 263);
            this.DV.Name = "DV";
            this.DV.Size = new System.Drawing.Size(336, 21);
            this.DV.TabIndex = 5;
            this.DV.SelectedIndexChanged += new System.EventHandler(this.DV_SelectedIndexChanged);
            // 
            // Stretcher
            // 
            this.Stretcher.AutoSize = true;
            this.Stretcher.Location = new System.Drawing.Point(242, 299);
            this.Stretcher.Name = "Stretcher";
            this.Stretcher.Size = new System.Drawing.Size(116, 17);
            this.Stretcher.TabIndex = 6;
            this.Stretcher.Text = "Stretch to Fill Layer";
            this.Stretcher.UseVisualStyleBackColor = true;
            // 
            // SelfTimer
            // 
            this.SelfTimer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SelfTimer.FormattingEnabled = true;
            this.SelfTimer.Items.AddRange(new object[] {
            "Instant Photo",
            "2 Seconds Timer",
            "5 Seconds Timer",
            "10 Seconds Timer",
            "20 Seconds Timer"});
            this.SelfTimer.Location = new System.Drawing.Point(17, 297);
            this.SelfTimer.Name = "SelfTimer";
            this.SelfTimer.Size = new System.Drawing.Size(121, 21);
            this.SelfTimer.TabIndex = 7;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(175, 291);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(25, 25);
            this.panel2.TabIndex = 8;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // EffectPluginConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(370, 365);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.SelfTimer);
            this.Controls.Add(this.Stretcher);
            this.Controls.Add(this.DV);
            this.Controls.Add(this.SetSize);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "EffectPluginConfigDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EffectPluginConfigDialog_FormClosing);
            this.Load += new System.EventHandler(this.EffectPluginConfigDialog_Load);
            this.VisibleChanged += new System.EventHandler(this.EffectPluginConfigDialog_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EffectPluginConfigDialog_Paint);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.SetSize, 0);
            this.Controls.SetChildIndex(this.DV, 0);
            this.Controls.SetChildIndex(this.Stretcher, 0);
            this.Controls.SetChildIndex(this.SelfTimer, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void InitialInitToken()
        {
            theEffectToken = new EffectPluginConfigToken(false, false);
        }
        
        protected override void InitTokenFromDialog()
        {
            EffectPluginConfigToken effectToken = (EffectPluginConfigToken)EffectToken;
            effectToken.Save = saver;
            effectToken.Stretch = Stretcher.Checked;
        }
        
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)effectToken;
            saver = false;
            Stretcher.Checked = token.Stretch;
        }

        public EffectPluginConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ticks left before capture; flip is the lamp state that blinking toggles and repaints
        /// restore.
        /// </summary>
        private int CountDown;
        private bool flip;

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!active || timer1.Enabled) return;
            // Ticks are 500 ms, so each delay is twice the menu seconds. For "5 Seconds Timer",
            // index 2 gives 10 ticks: the lamp blinks while CountDown is 10 down to 3, stays lit
            // at 2 and 1, and the capture happens on the 11th tick, about 5.5 s after the click.
            if (SelfTimer.SelectedIndex > 0)
            {
                int[] delays = { 0, 4, 10, 20, 40 };
                timer1.Interval = 500;
                CountDown = delays[SelfTimer.SelectedIndex];
                buttonOK.Enabled = false;
                showlight(false);
                flip = false;
                timer1.Enabled = true;
                return;
            }
            // Instant photo: one 1 ms tick lights the lamp, and the next tick captures.
            CountDown = 1;
            timer1.Interval = 1;
            showlight(true);
            flip = true;
            timer1.Enabled = true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (active)
            {
                Selfeez.StopPreview();
                Selfeez.ReleaseCaptureWindow();
                active = false;
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void EffectPluginConfigDialog_VisibleChanged(object sender, EventArgs e)
        {
            // Runs each time the dialog becomes visible. Setting DV.SelectedIndex to 0 raises
            // DV_SelectedIndexChanged, which opens the first device and starts the preview.
            if (!Visible) return;
            Selfeez.ReleaseCaptureWindow();
            String[] videoDevices = Selfeez.GetVideoDevices(this.Handle);
            active = false;
            showlight(false);
            if (videoDevices.Length > 0)
            {
                if (videoDevices.Length > 0) DV.Items.AddRange(videoDevices);
                Selfeez.CamNum = 0;
                DV.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("Sorry No Cameras Present");
            }
        }

        private void EffectPluginConfigDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the timer first keeps a pending tick from capturing after the window is
            // released.
            timer1.Enabled = false;
            Selfeez.StopPreview();
            Selfeez.ReleaseCaptureWindow();
        }



        private void button1_Click(object sender, EventArgs e)
        {
            if (active) Selfeez.SetFormat();
        }

        private void DV_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The current device is torn down before CamNum changes, because the disconnect
            // message is sent with CamNum.
            Selfeez.StopPreview();
            Selfeez.ReleaseCaptureWindow();
            if (DV.SelectedIndex == -1) return;
            Selfeez.CamNum = DV.SelectedIndex;
            //capture window to view
            if (Selfeez.CreateCaptureWindow(this.Handle, panel1.Bounds))
            {
                active = true;
                Selfeez.StartPreview();
            }
            else
            {
                active = false;
                MessageBox.Show("Can't Start Video");
                Close();
            }
        }

        private void EffectPluginConfigDialog_Load(object sender, EventArgs e)
        {
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = EffectPlugin.StaticName + " ver. " + version.Major + "." + version.Minor + "." + version.Build;
            SelfTimer.SelectedIndex = 0;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Capture happens on the tick where CountDown has reached zero; the decrement below
            // then takes it negative until the next click resets it.
            if (CountDown <= 0)
            {
                timer1.Enabled = false;
                buttonOK.Enabled = true;
                flip = false;
                showlight(false);
                if (active)
                {
                    saver = true;
                    Selfeez.GetFrame();
                    FinishTokenUpdate();
                }
            }
            else
            {
                if (CountDown <= 2)
                {
                    flip = true;
                    showlight(true);
                }
                else
                {
                    showlight(flip);
                    flip = !flip;
                }
            }
            CountDown -= 1;
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }

        private void showlight(bool f)
        {
            // Drawn with CreateGraphics, so the image is not kept; EffectPluginConfigDialog_Paint
            // redraws it from flip.
            Graphics g = panel2.CreateGraphics();
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.Bicubic;
            if (f)
            {
                // On: a 20-pixel red disc with an 8-pixel orange-red centre offset by 6, so it
                // sits centred. Off: a black disc. Both get a dark-gray rim.
                g.FillEllipse(new SolidBrush(Color.Red), 0, 0, 20, 20);
                g.FillEllipse(new SolidBrush(Color.OrangeRed), 6, 6, 8, 8);
                g.DrawEllipse(new Pen(Color.DarkGray), 0, 0, 20, 20);
            }
            else
            {
                g.FillEllipse(new SolidBrush(Color.Black), 0, 0, 20, 20);
                g.DrawEllipse(new Pen(Color.DarkGray), 0, 0, 20, 20);
            }
            g.Dispose();
        }

        private void EffectPluginConfigDialog_Paint(object sender, PaintEventArgs e)
        {
            showlight(flip);
        }


    }
}
