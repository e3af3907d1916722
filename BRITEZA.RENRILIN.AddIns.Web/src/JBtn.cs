using System;
using System.Windows.Forms;

namespace BRITEZA.RENRILIN.AddIns
{
    public class JBtn : Label
    {
        /// <summary>
        /// Double buffering is forced on: the getter always returns true and any assignment is
        /// ignored.
        /// </summary>
        protected override bool DoubleBuffered
        {
            get { return true; }
            set { }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.ForeColor = System.Drawing.SystemColors.ActiveCaption;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
        }
    }
}
