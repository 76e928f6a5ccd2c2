namespace LANROTOR
{
    using System.ComponentModel;
    
    public sealed partial class HomeTask
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.TextBox textPericopeResult;
        private System.Windows.Forms.TextBox textPericopeText;
        private System.Windows.Forms.Button btnException;
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.labelWarning = new System.Windows.Forms.Label();
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSide
            // 
            this.panelSide.Controls.Add(this.labelWarning);
            this.panelSide.Padding = new System.Windows.Forms.Padding(16, 64, 16, 24);
            this.panelSide.Size = new System.Drawing.Size(232, 485);
            this.panelSide.Controls.SetChildIndex(this.watermark, 0);
            this.panelSide.Controls.SetChildIndex(this.labelWarning, 0);
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.label1);
            this.panelFill.Size = new System.Drawing.Size(678, 485);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.label1.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(34, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(284, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "What would you like to do?";
            // 
            // labelWarning
            // 
            this.labelWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWarning.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelWarning.Location = new System.Drawing.Point(16, 64);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(200, 397);
            this.labelWarning.TabIndex = 1;
            this.labelWarning.Text = "<Warning>";
            this.labelWarning.Visible = false;
            // 
            // LANROTOR.HomeTask
            // 
            this.Name = "HomeTask";
            this.Size = new System.Drawing.Size(910, 485);
            this.panelSide.ResumeLayout(false);
            this.panelSide.PerformLayout();
            this.panelFill.ResumeLayout(false);
            this.panelFill.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
