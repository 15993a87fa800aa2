namespace SentenceMarkup
{
    partial class ExportImageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labDpi = new System.Windows.Forms.Label();
            this.numDpi = new System.Windows.Forms.NumericUpDown();
            this.labSize = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numDpi)).BeginInit();
            this.SuspendLayout();
            // 
            // labDpi
            // 
            this.labDpi.AutoSize = true;
            this.labDpi.Location = new System.Drawing.Point(12, 15);
            this.labDpi.Name = "labDpi";
            this.labDpi.TabIndex = 0;
            this.labDpi.Text = "&Resolution (dpi):";
            // 
            // numDpi
            // 
            this.numDpi.Location = new System.Drawing.Point(120, 12);
            this.numDpi.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numDpi.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numDpi.Name = "numDpi";
            this.numDpi.Size = new System.Drawing.Size(80, 21);
            this.numDpi.TabIndex = 1;
            this.numDpi.Value = new decimal(new int[] { 96, 0, 0, 0 });
            this.numDpi.ValueChanged += new System.EventHandler(this.numDpi_ValueChanged);
            // 
            // labSize
            // 
            this.labSize.AutoSize = true;
            this.labSize.Location = new System.Drawing.Point(12, 44);
            this.labSize.Name = "labSize";
            this.labSize.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(236, 72);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(317, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // ExportImageForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 107);
            this.Controls.Add(this.labDpi);
            this.Controls.Add(this.numDpi);
            this.Controls.Add(this.labSize);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportImageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export as a high-resolution image";
            ((System.ComponentModel.ISupportInitialize)(this.numDpi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labDpi;
        private System.Windows.Forms.NumericUpDown numDpi;
        private System.Windows.Forms.Label labSize;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
