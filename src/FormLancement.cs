/*
 * Runs one OpenID Connect sign-in or token refresh as soon as the form is built, and writes the
 * outcome into the shared Program.GestionToken.TokenWebValvidex object. The constructor builds an
 * OidcClient from app settings, the shared identification values and an embedded WebView2 browser.
 * It then starts Login or RefreshToken, depending on GestionToken.TypeDeDemande. Each path records
 * either a return code with error text, or the new tokens and expiry, then calls LogResult.
 * Outside debug mode the form closes itself when done; in debug mode it stays open and shows the
 * token object as JSON.
 */
using System.Configuration;
using System.Text.Json;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;

namespace AccesWebValvidexNetCore
{
    public partial class FormLancement : Form
    {
        /// <summary>
        /// Le client OIDC
        /// </summary>
        private readonly OidcClient _oidcClient;

        /// <summary>
        /// Constructeur
        /// </summary>
        public FormLancement()
        {
            InitializeComponent();
            // Outside debug the form is borderless, off the taskbar and shrunk to zero size on
            // Load, so the form itself is not seen during the sign-in.
            if (!Program.Debug)
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                Load += Form1_Load;
            }

            // Authority and Scope come from the application config file, while client id, secret
            // and redirect URI come from the shared token manager, so those must be set before
            // this form is created.
            var options = new OidcClientOptions
            {
                Authority = ConfigurationManager.AppSettings.Get("Authority"),
                ClientId = Program.GestionToken.Identification.ClientId,
                ClientSecret = Program.GestionToken.Identification.ClientSecret,
                Scope = ConfigurationManager.AppSettings.Get("Scope"),
                RedirectUri = Program.GestionToken.Identification.RedirectUri,
                Browser = new WinFormsWebView2("Authentification", 1024, 768)
            };
            _oidcClient = new OidcClient(options);

            // Demarrer une demande d'authentification / autorisation
            if (GestionToken.TypeDeDemande == TypeDemande.Refresh)
            {
                // Login and RefreshToken are async void, so the constructor does not wait for
                // them; they finish later and close the form themselves.
                RefreshToken();
            }
            else
            {
                Login();
            }
        }

        /// <summary>
        /// Lors du chargement, on masque le formulaire hors mode debug
        /// </summary>
        private void Form1_Load(object? sender, EventArgs e)
        {
            if (!Program.Debug)
            {
                this.Size = new Size(0, 0);
            }

        }

        /// <summary>
        /// Tenter d'authentifier et d'autoriser
        /// </summary>
        private async void Login()
        {
            LoginResult authResult;

            try
            {
                authResult = await _oidcClient.LoginAsync(null);
            }
            catch (Exception ex)
            {
                // An exception skips Raz, so values left from an earlier run stay on the token
                // object next to this code and message.
                Program.GestionToken.TokenWebValvidex.CodeRetour = CodeRetour.LoginEnException;
                Program.GestionToken.TokenWebValvidex.ErreurDescription = ex.Message;
                LogResult();
                if (!Program.Debug)
                {
                    this.Close();
                }
                return;
            }

            // Raz runs only once a result has come back, just before that result is copied in.
            Program.GestionToken.TokenWebValvidex.Raz();
            if (authResult.IsError)
            {
                // Only an Error of exactly "UserCancel" counts as a user cancellation; any other
                // error becomes LoginEnErreur.
                if (authResult.Error == "UserCancel")
                {
                    Program.GestionToken.TokenWebValvidex.CodeRetour = CodeRetour.AnnulationUtilisateur;
                }
                else
                {
                    Program.GestionToken.TokenWebValvidex.CodeRetour = CodeRetour.LoginEnErreur;
                }
                Program.GestionToken.TokenWebValvidex.ErreurDescription = authResult.ErrorDescription;
            }
            else
            {
                // A blank token is not copied, so the field keeps whatever Raz left in it; the
                // expiration is set in every success case.
                if (!String.IsNullOrWhiteSpace(authResult.AccessToken))
                {
                    Program.GestionToken.TokenWebValvidex.AccessToken = authResult.AccessToken;
                }
                if (!string.IsNullOrWhiteSpace(authResult.RefreshToken))
                {
                    Program.GestionToken.TokenWebValvidex.RefreshToken = authResult.RefreshToken;
                }
                Program.GestionToken.TokenWebValvidex.SetAccessTokenExpiration(authResult.AccessTokenExpiration);
            }

            LogResult();
            //on referme le formulaire
            if (!Program.Debug)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Rafraichissement du token
        /// </summary>
        private async void RefreshToken()
        {
            RefreshTokenResult authResult;

            try
            {
                // The refresh token sent here is the one already held in the shared object; Raz
                // only runs after this call returns.
                authResult = await _oidcClient.RefreshTokenAsync(Program.GestionToken.TokenWebValvidex.RefreshToken);
            }
            catch (Exception ex)
            {
                Program.GestionToken.TokenWebValvidex.CodeRetour = CodeRetour.RefreshEnException;
                Program.GestionToken.TokenWebValvidex.ErreurDescription = ex.Message;
                LogResult();
                if (!Program.Debug)
                {
                    this.Close();
                }
                return;
            }

            Program.GestionToken.TokenWebValvidex.Raz();
            if (authResult.IsError)
            {
                Program.GestionToken.TokenWebValvidex.CodeRetour = CodeRetour.RefreshEnErreur;
                Program.GestionToken.TokenWebValvidex.ErreurDescription = authResult.ErrorDescription;
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(authResult.AccessToken))
                {
                    Program.GestionToken.TokenWebValvidex.AccessToken = authResult.AccessToken;
                }
                // As in Login, blank values are skipped rather than written over the fields.
                if (!String.IsNullOrWhiteSpace(authResult.RefreshToken))
                {
                    Program.GestionToken.TokenWebValvidex.RefreshToken = authResult.RefreshToken;
                }
                Program.GestionToken.TokenWebValvidex.SetAccessTokenExpiration(authResult.AccessTokenExpiration);
            }

            LogResult();
            //on referme le formulaire
            if (!Program.Debug)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Log du token en mode debug
        /// </summary>
        private void LogResult()
        {
            // Nothing is shown outside debug, since the form is hidden and about to close; if
            // serialization throws, its message is shown instead.
            if (Program.Debug)
            {
                try
                {
                    Output.Text = JsonSerializer.Serialize(Program.GestionToken.TokenWebValvidex, GestionToken.optionsJson);
                }
                catch (Exception ex)
                {
                    Output.Text = ex.Message;
                }
            }
        }
        
    }
}
