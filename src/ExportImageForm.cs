using System;
using System.Drawing;
using System.Windows.Forms;

namespace SentenceMarkup
{
    /// <summary>
    /// Asks for the resolution of an exported sentence image. The sentence measures cx by cy
    /// pixels at the screen resolution dpiOrig; at dpi it measures cxOut by cyOut.
    /// </summary>
    public partial class ExportImageForm : Form
    {
        public int dpi;
        public int dpiOrig;
        public int cxOut;
        public int cyOut;

        int cx;
        int cy;

        public ExportImageForm(int cx_, int cy_)
        {
            InitializeComponent();
            cx = cx_;
            cy = cy_;
            using (Graphics g = CreateGraphics())
                dpiOrig = (int)Math.Round(g.DpiX);
            numDpi.Value = dpiOrig;
            UpdateOutputSize();
        }

        void UpdateOutputSize()
        {
            dpi = (int)numDpi.Value;
            cxOut = Math.Max(1, (int)Math.Round((double)cx * dpi / dpiOrig));
            cyOut = Math.Max(1, (int)Math.Round((double)cy * dpi / dpiOrig));
            labSize.Text = string.Format("Image size: {0} x {1} pixels (on screen: {2} x {3} pixels at {4} dpi)", cxOut, cyOut, cx, cy, dpiOrig);
        }

        void numDpi_ValueChanged(object sender, EventArgs e)
        {
            UpdateOutputSize();
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            // Reading the value takes in a number still being typed.
            UpdateOutputSize();
        }
    }
}
