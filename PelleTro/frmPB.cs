/*
 * Shows a small always-on-top progress window whose bar and three labels the caller drives through
 * the internal setters; on load the bar and count reset to 0 and a ready message appears.
 */
using System;
using System.Windows.Forms;

namespace PelleTro
{
    public partial class frmPB : Form
    {
        public frmPB()
        {
            InitializeComponent();
        }

        private void frmPB_Load(object sender, EventArgs e)
        {
            pb.Value = 0;
            laLong.Text = "0";
            laMess.Text = "更新模块就绪.";
        }
        /// <summary>
        /// An out-of-range value leaves the bar unchanged, but the percent label is still rewritten
        /// from the bar's current value.
        /// </summary>
        internal void SetPBvalue(int value)
        {
            if (value >= 0 && value <= 100) pb.Value = value;
            laValue.Text = pb.Value.ToString() + "%";

        }

        internal void SetReadLong(long fll)
        {
            laLong.Text = fll.ToString();
        }
        internal void SetMessage(string fll)
        {
            laMess.Text = fll;
        }
        internal void SetData(long Fl, string Fm, int Fv)
        {
            if (Fv >= 0 && Fv <= 100) pb.Value = Fv;
            laLong.Text = Fl.ToString();
            laMess.Text = Fm;
        }
    }
}
