// Stand-in for the WebView2 browser control, whose Edge runtime does not exist under Mono: it follows
// addresses and redirects over HTTP, raising NavigationStarting before each, and renders nothing.
using System;
using System.Net.Http;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Une navigation sur le point de commencer
    /// </summary>
    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public string Uri { get; set; } = "";
        public bool Cancel { get; set; }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    /// <summary>
    /// Le controle de navigation
    /// </summary>
    public class WebView2 : Control
    {
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private Uri? _source;

        public event EventHandler<CoreWebView2NavigationStartingEventArgs>? NavigationStarting;

        public Uri? Source
        {
            get => _source;
            set => Naviguer(value!);
        }

        /// <summary>
        /// Navigue vers l'adresse et suit ses redirections
        /// </summary>
        private async void Naviguer(Uri adresse)
        {
            while (true)
            {
                var e = new CoreWebView2NavigationStartingEventArgs { Uri = adresse.AbsoluteUri };
                NavigationStarting?.Invoke(this, e);
                if (e.Cancel)
                {
                    return;
                }
                _source = adresse;
                using var reponse = await Client.GetAsync(adresse);
                if (reponse.Headers.Location == null)
                {
                    return;
                }
                adresse = new Uri(adresse, reponse.Headers.Location);
            }
        }
    }
}
