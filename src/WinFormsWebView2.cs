using IdentityModel.OidcClient.Browser;
using Microsoft.Web.WebView2.WinForms;

namespace AccesWebValvidexNetCore
{
    /// <summary>
    /// Fenetre d'authentification : un controle WebView2 qui s'arrete a l'adresse de retour
    /// </summary>
    public class WinFormsWebView2 : IBrowser
    {
        private readonly string _titre;
        private readonly int _largeur;
        private readonly int _hauteur;

        /// <summary>
        /// Constructeur
        /// </summary>
        public WinFormsWebView2(string titre, int largeur, int hauteur)
        {
            _titre = titre;
            _largeur = largeur;
            _hauteur = hauteur;
        }

        /// <summary>
        /// Ouvre la fenetre sur StartUrl et rend l'adresse de retour, ou l'annulation si l'utilisateur la ferme
        /// </summary>
        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var resultat = new TaskCompletionSource<BrowserResult>();
            var form = new Form { Text = _titre, Width = _largeur, Height = _hauteur };
            var webView = new WebView2 { Dock = DockStyle.Fill };
            form.Controls.Add(webView);
            webView.NavigationStarting += (sender, e) =>
            {
                if (e.Uri.StartsWith(options.EndUrl))
                {
                    e.Cancel = true;
                    resultat.TrySetResult(new BrowserResult { ResultType = BrowserResultType.Success, Response = e.Uri });
                    form.Close();
                }
            };
            form.FormClosed += (sender, e) => resultat.TrySetResult(new BrowserResult { ResultType = BrowserResultType.UserCancel });
            form.Show();
            webView.Source = new Uri(options.StartUrl);
            return resultat.Task;
        }
    }
}
