using System;
using System.Windows.Forms;

namespace BRITEZA.RENRILIN.AddIns
{
    /// <summary>
    /// A Label styled as a toggle tab. Checked switches the colors and bold weight, and OnPaint
    /// adds a white line on the right edge.
    /// </summary>
    public class JButton : Label
    {
        private bool chk;
        public bool Checked
        {
            get { return chk; }
            set
            {
                chk = value; this.Invalidate();
            }
        }

        /// <summary>
        /// Styling is reapplied on every invalidation, so the Checked setter only needs to call
        /// Invalidate.
        /// </summary>
        protected override void OnInvalidated(System.Windows.Forms.InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            if (chk)
            {
                this.BackColor = System.Drawing.Color.Black;
                this.ForeColor = System.Drawing.Color.WhiteSmoke;
                // The font is replaced only when its style differs, so repeated invalidations do
                // not keep allocating fonts.
                if (!this.Font.Bold) this.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            }
            else
            {
                this.BackColor = System.Drawing.Color.FromArgb(86, 136, 190);
                //"FBB102"
                this.ForeColor = System.Drawing.Color.FromArgb(int.Parse("fffbb102", System.Globalization.NumberStyles.HexNumber));
                if (this.Font.Style != System.Drawing.FontStyle.Regular) this.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            // The four sides are given left, top, right, bottom. Only the right side has a width,
            // a 1-pixel white solid line.
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
            System.Drawing.Color.Transparent, 0, ButtonBorderStyle.None,
            System.Drawing.Color.Transparent, 0, ButtonBorderStyle.None,
            System.Drawing.Color.White, 1, ButtonBorderStyle.Solid,
            System.Drawing.Color.Transparent, 0, ButtonBorderStyle.None);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Cursor = Cursors.Hand;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Cursor = Cursors.Default;
        }
    }
}
