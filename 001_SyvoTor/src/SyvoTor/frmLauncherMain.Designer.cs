namespace SyvoTor
{
    partial class frmLauncherMain : global::System.Windows.Forms.Form
    {
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Label lblCurrentProcess;
        private global::System.Windows.Forms.ProgressBar pBarProgress;

        // Class overrides    
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            lblCurrentProcess = new global::System.Windows.Forms.Label();
            pBarProgress = new global::System.Windows.Forms.ProgressBar();
            SuspendLayout();    
            lblCurrentProcess.Anchor = (((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
            lblCurrentProcess.Location = new global::System.Drawing.Point(12, 9);
            lblCurrentProcess.Name = "lblCurrentProcess";
            lblCurrentProcess.Size = new global::System.Drawing.Size(280, 13);
            lblCurrentProcess.TabIndex = 0;
            lblCurrentProcess.Text = "Init...";    
            pBarProgress.Anchor = (((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right));
            pBarProgress.Location = new global::System.Drawing.Point(12, 28);
            pBarProgress.Name = "pBarProgress";
            pBarProgress.Size = new global::System.Drawing.Size(280, 23);
            pBarProgress.TabIndex = 1;    
            AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new global::System.Drawing.Size(304, 63);
            ControlBox = false;
            Controls.Add(pBarProgress);
            Controls.Add(lblCurrentProcess);
            FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "frmLauncherMain";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Carregando os Componentes...";
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
