using System.Windows.Forms;
using BRITEZA.RENRILIN.Controls;

namespace BRITEZA.RENRILIN.AddIns
{
    partial class WebStockView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new JWebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(592, 358);
            this.webBrowser.TabIndex = 0;
            // 
            // WebStockView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "WebStockView";
            this.Size = new System.Drawing.Size(592, 358);
            this.ResumeLayout(false);
        }

        private JWebBrowser webBrowser;
    }
}
