// Stand-in for BandObjectLib, the outside library that turns a UserControl into an Internet
// Explorer band. No registry serves it, so this holds only what IePager and InstallerDLL call:
// the host (Internet Explorer, or here the example program) hands the band its browser through
// SetSite. It writes no registry keys and does no COM work.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BandObjectLib {
    /// <summary>
    /// Kinds of band; InstallerDLL.Register writes the keys of each set bit.
    /// </summary>
    [Flags]
    public enum BandObjectStyle : uint {
        Horizontal = 1,
        Toolbar = 2,
        ExplorerToolbar = Toolbar,
        BrowserHelperObject = 4,
        ExplorerBar = 8,
        DeskBand = 16
    }

    /// <summary>
    /// Name, help text and style under which a band is registered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BandObjectAttribute : Attribute {
        public string Name { get; private set; }
        public BandObjectStyle Style { get; private set; }
        public string HelpText { get; set; }

        public BandObjectAttribute(string name, BandObjectStyle style) {
            this.Name = name;
            this.Style = style;
        }
    }

    /// <summary>
    /// Base of a band: holds the browser that the host hands in and the sizes the host lays out.
    /// </summary>
    public class BandObject : UserControl {
        public SHDocVw.WebBrowserClass Explorer { get; private set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public Size IntegralSize { get; set; }
        public string Title { get; set; }

        public event EventHandler ExplorerAttached;

        /// <summary>
        /// Called by the host with its browser object; raises ExplorerAttached.
        /// </summary>
        public void SetSite(object site) {
            this.Explorer = site as SHDocVw.WebBrowserClass;
            if (this.ExplorerAttached != null)
                this.ExplorerAttached(this, EventArgs.Empty);
        }
    }
}
