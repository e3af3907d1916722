using System;
using System.Windows.Forms;

namespace BRITEZA.RENRILIN.AddIns
{
    public partial class EWebBrowserView : Form
    {
        private System.Drawing.Point startLocation = System.Drawing.Point.Empty;
        private EWebBrowserComponent ebc;
        private string url;

        public EWebBrowserView(string url, System.Drawing.Size size, string title)
        {
            InitializeComponent();
            this.ebc = new EWebBrowserComponent();
            this.Controls.Add(this.ebc);
            this.ebc.Dock = DockStyle.Fill;
            this.url = url;
            this.Size = size;
            this.Text = title;
        }

        public void SetStartLocation()
        {
            this.StartPosition = FormStartPosition.CenterParent;
            this.ebc.ScrollBarsEnabled = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Point.Empty means no location was passed through Show, so the form keeps its own
            // StartPosition. This also means the point (0,0) cannot be requested.
            if (!startLocation.IsEmpty)
            {
                this.StartPosition = FormStartPosition.Manual; //Mono在OnLoad之后才按StartPosition居中
                this.Location = startLocation;
            }
            ebc.Navigate(url);
        }

        public void Show(System.Drawing.Point location, IWin32Window owner)
        {
            // This must be set before base.Show, because the first Show raises OnLoad, which
            // applies it. Later calls on an already-loaded form do not move it.
            this.startLocation = location;
            base.Show(owner);
        }
    }
}
