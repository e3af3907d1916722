using System.Windows.Forms;

namespace BRITEZA.RENRILIN.AddIns
{
    /// <summary>
    /// EWebBrowserView 里停靠的浏览器控件
    /// </summary>
    public class EWebBrowserComponent : WebBrowser
    {
    }
}
