// The host's part, played by Internet Explorer on Windows: creates the browser (the stand-in in
// stubs/) and the band, hands the browser to the band, shows the band in a window and opens the
// address given as the first argument.
using System;
using System.Windows.Forms;

namespace ZendeRio.BHO.Example {
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            SHDocVw.WebBrowserClass browser = new SHDocVw.WebBrowserClass();
            IePager band = new IePager();
            band.SetSite(browser);
            Form host = new Form();
            host.Text = "IE Pager";
            host.Controls.Add(band);
            if (args.Length > 0) {
                object none = null;
                browser.Navigate(args[0], ref none, ref none, ref none, ref none);
            }
            Application.Run(host);
        }
    }
}
