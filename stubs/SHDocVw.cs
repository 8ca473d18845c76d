// Stand-in for Internet Explorer's browser object (the SHDocVw interop), the band's host, which
// does not exist here. It keeps the address, raises BeforeNavigate before each navigation and,
// having no page to show, writes each address it opens to standard output.
using System;

namespace SHDocVw {
    public delegate void DWebBrowserEvents_BeforeNavigateEventHandler(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel);

    public class WebBrowserClass {
        private string _LocationURL = String.Empty;

        public string LocationURL {
            get { return this._LocationURL; }
        }

        public event DWebBrowserEvents_BeforeNavigateEventHandler BeforeNavigate;

        /// <summary>
        /// Opens the address unless a BeforeNavigate handler cancels it.
        /// </summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers) {
            bool cancel = false;
            if (this.BeforeNavigate != null)
                this.BeforeNavigate(URL, Convert.ToInt32(Flags), (string)TargetFrameName, ref PostData, (string)Headers, ref cancel);
            if (!cancel) {
                this._LocationURL = URL;
                Console.WriteLine(URL);
            }
        }
    }
}
