namespace SentenceMarkup
{
    partial class WordEditForm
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
            this.labSurface = new System.Windows.Forms.Label();
            this.edSurface = new System.Windows.Forms.TextBox();
            this.labLemma = new System.Windows.Forms.Label();
            this.edLemma = new System.Windows.Forms.TextBox();
            this.labAna = new System.Windows.Forms.Label();
            this.cbAna = new System.Windows.Forms.ComboBox();
            this.labUpos = new System.Windows.Forms.Label();
            this.cbUpos = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labSurface
            // 
            this.labSurface.AutoSize = true;
            this.labSurface.Location = new System.Drawing.Point(12, 15);
            this.labSurface.Name = "labSurface";
            this.labSurface.TabIndex = 0;
            this.labSurface.Text = "&Word";
            // 
            // edSurface
            // 
            this.edSurface.Location = new System.Drawing.Point(72, 12);
            this.edSurface.Name = "edSurface";
            this.edSurface.Size = new System.Drawing.Size(220, 21);
            this.edSurface.TabIndex = 1;
            // 
            // labLemma
            // 
            this.labLemma.AutoSize = true;
            this.labLemma.Location = new System.Drawing.Point(12, 42);
            this.labLemma.Name = "labLemma";
            this.labLemma.TabIndex = 2;
            this.labLemma.Text = "&Lemma";
            // 
            // edLemma
            // 
            this.edLemma.Location = new System.Drawing.Point(72, 39);
            this.edLemma.Name = "edLemma";
            this.edLemma.Size = new System.Drawing.Size(220, 21);
            this.edLemma.TabIndex = 3;
            // 
            // labAna
            // 
            this.labAna.AutoSize = true;
            this.labAna.Location = new System.Drawing.Point(12, 69);
            this.labAna.Name = "labAna";
            this.labAna.TabIndex = 4;
            this.labAna.Text = "&Ana";
            // 
            // cbAna
            // 
            this.cbAna.Location = new System.Drawing.Point(72, 66);
            this.cbAna.Name = "cbAna";
            this.cbAna.Size = new System.Drawing.Size(220, 21);
            this.cbAna.TabIndex = 5;
            // 
            // labUpos
            // 
            this.labUpos.AutoSize = true;
            this.labUpos.Location = new System.Drawing.Point(12, 96);
            this.labUpos.Name = "labUpos";
            this.labUpos.TabIndex = 6;
            this.labUpos.Text = "&UPOS";
            // 
            // cbUpos
            // 
            this.cbUpos.Location = new System.Drawing.Point(72, 93);
            this.cbUpos.Name = "cbUpos";
            this.cbUpos.Size = new System.Drawing.Size(220, 21);
            this.cbUpos.TabIndex = 7;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(136, 128);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(217, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            // 
            // WordEditForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 163);
            this.Controls.Add(this.labSurface);
            this.Controls.Add(this.edSurface);
            this.Controls.Add(this.labLemma);
            this.Controls.Add(this.edLemma);
            this.Controls.Add(this.labAna);
            this.Controls.Add(this.cbAna);
            this.Controls.Add(this.labUpos);
            this.Controls.Add(this.cbUpos);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WordEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit word";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labSurface;
        private System.Windows.Forms.TextBox edSurface;
        private System.Windows.Forms.Label labLemma;
        private System.Windows.Forms.TextBox edLemma;
        private System.Windows.Forms.Label labAna;
        private System.Windows.Forms.ComboBox cbAna;
        private System.Windows.Forms.Label labUpos;
        private System.Windows.Forms.ComboBox cbUpos;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
