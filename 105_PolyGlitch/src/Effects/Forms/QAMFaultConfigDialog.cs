/*
 * Builds the configuration dialog for the QAM Fault effect and moves values between it and a
 * QAMFaultConfigToken. InitDialogFromToken loads the token into two channel combo boxes and three
 * carrier frequency spinners, and InitTokenFromDialog writes them back. Every value-change handler
 * calls FinishTokenUpdate. A suspension counter stops the token from being rewritten while the
 * dialog is loading its own controls. The combo boxes are filled once, guarded by a flag, so their
 * indexes can be set and read from any of these paths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PolyGlitch.Effects.Forms
{
    public class QAMFaultConfigDialog : PaintDotNet.Effects.EffectConfigDialog
    {
        /// <summary>
        /// This is a counter rather than a flag, so nested Suspend/Resume pairs re-enable token
        /// writes only after the outermost pair resumes. InitTokenFromDialog returns at once while
        /// the count is above zero.
        /// </summary>
        private bool TokenUpdatesSuspended { get { return _suspendTokenUpdatesCount > 0; } }
        /// <summary>
        /// Lock object for InitChannelCombos; it serialises only the check-and-fill of the combo
        /// items.
        /// </summary>
        private object _syncRoot = new object();
        private bool _hasComboBeenInitialised = false;
        private int _suspendTokenUpdatesCount = 0;

        private System.ComponentModel.IContainer components = null;
        private Button btnCancel;
        private Button btnOK;
        private NumericUpDown nudMultiplexCarrierFreq;
        private NumericUpDown nudDemultiplexCarrierFreqI;
        private NumericUpDown nudDemultiplexCarrierFreqQ;
        private ComboBox cmbChannelA;
        private ComboBox cmbChannelB;

        /// <summary>
        /// The combos are already filled by the time a token is loaded, so later InitChannelCombos
        /// calls find the flag set and add nothing.
        /// </summary>
        public QAMFaultConfigDialog()
        {
            InitializeComponent();
            InitChannelCombos();        // Reload combo boxes with values
        }

        /// <summary>
        /// Supplies a token with QAMFaultConfigToken's own defaults for when no earlier token is
        /// handed in.
        /// </summary>
        protected override void InitialInitToken()
        {
            theEffectToken = new QAMFaultConfigToken();
        }

        protected override void InitDialogFromToken(PaintDotNet.Effects.EffectConfigToken effectTokenCopy)
        {
            // Setting the controls below raises their change events. The raised counter makes any
            // InitTokenFromDialog call made during loading return without writing half-loaded
            // values.
            SuspendTokenUpdates();

            QAMFaultConfigToken qparam = (QAMFaultConfigToken)effectTokenCopy;

            InitChannelCombos();    // Reload combo boxes with values
            // Combo items are R, G, B in that order, so indexes 0, 1 and 2 select red, green and
            // blue. An index outside 0..2 makes the SelectedIndex setter throw
            // ArgumentOutOfRangeException.
            cmbChannelA.SelectedIndex = qparam.ChannelIndexA;
            cmbChannelB.SelectedIndex = qparam.ChannelIndexB;
            // NumericUpDown rejects values outside its Minimum and Maximum (100 and 400000 here)
            // with ArgumentOutOfRangeException, so token frequencies must lie in that range.
            nudMultiplexCarrierFreq.Value = (decimal)qparam.MultiplexCarrierFrequency;
            nudDemultiplexCarrierFreqI.Value = (decimal)qparam.DemultiplexCarrierFrequencyI;
            nudDemultiplexCarrierFreqQ.Value = (decimal)qparam.DemultiplexCarrierFrequencyQ;

            ResumeTokenUpdates();
        }

        protected override void InitTokenFromDialog()
        {
            if (TokenUpdatesSuspended) { return; }

            QAMFaultConfigToken qparam = (QAMFaultConfigToken)theEffectToken;

            InitChannelCombos();    // Reload combo boxes with values
            // The token receives the channel enum from the selected wrapper here, while
            // InitDialogFromToken reads ChannelIndexA/B. Both views must agree with the R, G, B
            // item order.
            qparam.ChannelA = ((QAMChannelWrapper)cmbChannelA.SelectedItem).Value;
            qparam.ChannelB = ((QAMChannelWrapper)cmbChannelB.SelectedItem).Value;
            qparam.MultiplexCarrierFrequency = (int)nudMultiplexCarrierFreq.Value;
            qparam.DemultiplexCarrierFrequencyI = (int)nudDemultiplexCarrierFreqI.Value;
            qparam.DemultiplexCarrierFrequencyQ = (int)nudDemultiplexCarrierFreqQ.Value;
        }

        /// <summary>
        /// Adds R, G, B wrappers to both combos on the first call only. The flag makes the repeat
        /// calls from the constructor, InitDialogFromToken and InitTokenFromDialog add nothing, so
        /// items never duplicate. DisplayMember binds the shown text to the wrapper's Name.
        /// </summary>
        private void InitChannelCombos()
        {
            lock (_syncRoot)
            {
                if (!_hasComboBeenInitialised)
                {
                    cmbChannelA.Items.Add(new QAMChannelWrapper { Value = QAMChannel.R });
                    cmbChannelA.Items.Add(new QAMChannelWrapper { Value = QAMChannel.G });
                    cmbChannelA.Items.Add(new QAMChannelWrapper { Value = QAMChannel.B });
                    cmbChannelB.Items.Add(new QAMChannelWrapper { Value = QAMChannel.R });
                    cmbChannelB.Items.Add(new QAMChannelWrapper { Value = QAMChannel.G });
                    cmbChannelB.Items.Add(new QAMChannelWrapper { Value = QAMChannel.B });
                    cmbChannelA.DisplayMember = "Name";
                    cmbChannelB.DisplayMember = "Name";
                    cmbChannelA.ValueMember = "Value";
                    cmbChannelB.ValueMember = "Value";
                    _hasComboBeenInitialised = true;
                }
            }
        }

        private void SuspendTokenUpdates()
        {
            _suspendTokenUpdatesCount++;
        }
        private void ResumeTokenUpdates()
        {
            _suspendTokenUpdatesCount--;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void QAMPhaseErrorConfigDialog_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// btnOK is also the AcceptButton and carries DialogResult.OK, so both pressing Enter and
        /// clicking close the dialog with that result.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void nudMultiplexCarrierFreq_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void nudDemultiplexCarrierFreq_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void nudDemultiplexCarrierFreqQ_ValueChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void cmbChannelA_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        private void cmbChannelB_SelectedIndexChanged(object sender, EventArgs e)
        {
            FinishTokenUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three spinners run from 100 to 400000 and start at 80000. These values are shown
        /// only until InitDialogFromToken overwrites them.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.nudMultiplexCarrierFreq = new System.Windows.Forms.NumericUpDown();
            this.nudDemultiplexCarrierFreqI = new System.Windows.Forms.NumericUpDown();
            this.nudDemultiplexCarrierFreqQ = new System.Windows.Forms.NumericUpDown();
            this.cmbChannelA = new System.Windows.Forms.ComboBox();
            this.cmbChannelB = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudMultiplexCarrierFreq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDemultiplexCarrierFreqI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDemultiplexCarrierFreqQ)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.BackColor = System.Drawing.Color.Black;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(12, 326);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.Color.Black;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(217, 326);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // nudMultiplexCarrierFreq
            // 
            this.nudMultiplexCarrierFreq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.nudMultiplexCarrierFreq.ForeColor = System.Drawing.Color.White;
            this.nudMultiplexCarrierFreq.Location = new System.Drawing.Point(12, 52);
            this.nudMultiplexCarrierFreq.Maximum = new decimal(new int[] {
            400000,
            0,
            0,
            0});
            this.nudMultiplexCarrierFreq.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudMultiplexCarrierFreq.Name = "nudMultiplexCarrierFreq";
            this.nudMultiplexCarrierFreq.Size = new System.Drawing.Size(80, 20);
            this.nudMultiplexCarrierFreq.TabIndex = 2;
            this.nudMultiplexCarrierFreq.Value = new decimal(new int[] {
            80000,
            0,
            0,
            0});
            this.nudMultiplexCarrierFreq.ValueChanged += new System.EventHandler(this.nudMultiplexCarrierFreq_ValueChanged);
            // 
            // nudDemultiplexCarrierFreqI
            // 
            this.nudDemultiplexCarrierFreqI.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.nudDemultiplexCarrierFreqI.ForeColor = System.Drawing.Color.White;
            this.nudDemultiplexCarrierFreqI.Location = new System.Drawing.Point(12, 78);
            this.nudDemultiplexCarrierFreqI.Maximum = new decimal(new int[] {
            400000,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqI.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqI.Name = "nudDemultiplexCarrierFreqI";
            this.nudDemultiplexCarrierFreqI.Size = new System.Drawing.Size(80, 20);
            this.nudDemultiplexCarrierFreqI.TabIndex = 3;
            this.nudDemultiplexCarrierFreqI.Value = new decimal(new int[] {
            80000,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqI.ValueChanged += new System.EventHandler(this.nudDemultiplexCarrierFreq_ValueChanged);
            // 
            // nudDemultiplexCarrierFreqQ
            // 
            this.nudDemultiplexCarrierFreqQ.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.nudDemultiplexCarrierFreqQ.ForeColor = System.Drawing.Color.White;
            this.nudDemultiplexCarrierFreqQ.Location = new System.Drawing.Point(98, 78);
            this.nudDemultiplexCarrierFreqQ.Maximum = new decimal(new int[] {
            400000,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqQ.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqQ.Name = "nudDemultiplexCarrierFreqQ";
            this.nudDemultiplexCarrierFreqQ.Size = new System.Drawing.Size(80, 20);
            this.nudDemultiplexCarrierFreqQ.TabIndex = 4;
            this.nudDemultiplexCarrierFreqQ.Value = new decimal(new int[] {
            80000,
            0,
            0,
            0});
            this.nudDemultiplexCarrierFreqQ.ValueChanged += new System.EventHandler(this.nudDemultiplexCarrierFreqQ_ValueChanged);
            // 
            // cmbChannelA
            // 
            this.cmbChannelA.FormattingEnabled = true;
            this.cmbChannelA.Location = new System.Drawing.Point(12, 12);
            this.cmbChannelA.Name = "cmbChannelA";
            this.cmbChannelA.Size = new System.Drawing.Size(80, 21);
            this.cmbChannelA.TabIndex = 5;
            this.cmbChannelA.SelectedIndexChanged += new System.EventHandler(this.cmbChannelA_SelectedIndexChanged);
            // 
            // cmbChannelB
            // 
            this.cmbChannelB.FormattingEnabled = true;
            this.cmbChannelB.Location = new System.Drawing.Point(98, 12);
            this.cmbChannelB.Name = "cmbChannelB";
            this.cmbChannelB.Size = new System.Drawing.Size(80, 21);
            this.cmbChannelB.TabIndex = 6;
            this.cmbChannelB.SelectedIndexChanged += new System.EventHandler(this.cmbChannelB_SelectedIndexChanged);
            // 
            // QAMFaultConfigDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.ClientSize = new System.Drawing.Size(304, 361);
            this.Controls.Add(this.cmbChannelB);
            this.Controls.Add(this.cmbChannelA);
            this.Controls.Add(this.nudDemultiplexCarrierFreqQ);
            this.Controls.Add(this.nudDemultiplexCarrierFreqI);
            this.Controls.Add(this.nudMultiplexCarrierFreq);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "QAMFaultConfigDialog";
            this.Text = "QAM Fault";
            this.Load += new System.EventHandler(this.QAMPhaseErrorConfigDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudMultiplexCarrierFreq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDemultiplexCarrierFreqI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDemultiplexCarrierFreqQ)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Wraps a QAMChannel so the combo can list it. Name and ToString both give the enum
        /// member's name, such as R, which is the text shown.
        /// </summary>
        private class QAMChannelWrapper
        {
            public QAMChannel Value { get; set; }

            public string Name
            {
                get
                {
                    return Value.ToString();
                }
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
