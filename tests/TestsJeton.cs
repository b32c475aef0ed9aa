using System.Diagnostics;
using Xunit;

namespace AccesWebValvidexNetCore
{
    /// <summary>
    /// Le programme lance comme par le programme appelant, face au fournisseur de remplacement
    /// </summary>
    public class TestsJeton
    {
        /// <summary>
        /// Four directories above the test assembly's folder; the paths below expect this directory
        /// to hold src and stubs.
        /// </summary>
        private static readonly string Racine = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        /// <summary>
        /// Lance le programme sur un fichier pour chaque demande ("" ou "refresh") et rend le jeton relu apres chacune
        /// </summary>
        private static TokenWebValvidex[] Lancer(bool fournisseur, string secret, string refreshToken, params string[] demandes)
        {
            var fichier = Path.GetTempFileName();
            new GestionToken
            {
                Identification = { ClientId = "appli", ClientSecret = secret, RedirectUri = "http://localhost/retour" },
                TokenWebValvidex = { RefreshToken = refreshToken }
            }.Enregistrer(fichier);
            // The provider always gets the secret "secret", so a file written with any other
            // secret fails client authentication at /token.
            using var provider = fournisseur ? Process.Start("dotnet", $"\"{Racine}/stubs/OidcProvider/bin/Debug/net10.0/OidcProvider.dll\" --urls http://localhost:5055 --ClientId appli --ClientSecret secret --RedirectUri http://localhost/retour") : null;
            try
            {
                using var http = new HttpClient();
                // A refused connection faults the task, and ContinueWith turns that into false
                // instead of an exception; there is no limit on the wait.
                while (provider != null && !http.GetAsync("http://localhost:5055/jwks").ContinueWith(t => t.IsCompletedSuccessfully).Result)
                {
                    Thread.Sleep(200);
                }
                // ToArray forces every run to happen here, before the finally block stops the
                // provider and deletes the file; a lazy Select would run too late.
                return demandes.Select(demande =>
                {
                    using var programme = Process.Start("mono", $"\"{Racine}/src/bin/Debug/net48/AccesWebValvidexNetCore.exe\" \"{fichier}\" {demande}");
                    // After 60 seconds the process is killed, and the file is still read back with
                    // whatever was last written to it.
                    if (!programme.WaitForExit(60000))
                    {
                        programme.Kill();
                    }
                    return GestionToken.Charger(fichier).TokenWebValvidex;
                }).ToArray();
            }
            finally
            {
                provider?.Kill();
                provider?.WaitForExit();
                File.Delete(fichier);
            }
        }

        [Fact]
        public void LoginRendLesTokens()
        {
            var jeton = Lancer(true, "secret", "", "")[0];
            Assert.Equal(CodeRetour.Ok, jeton.CodeRetour);
            Assert.NotEmpty(jeton.AccessToken);
            Assert.NotEmpty(jeton.RefreshToken);
            // The stub gives expires_in 3600, so the stored expiration lies about an hour ahead.
            Assert.True(jeton.AccessTokenExpiration > DateTimeOffset.Now);
        }

        [Fact]
        public void RefreshApresLoginRendDeNouveauxTokens()
        {
            var jetons = Lancer(true, "secret", "", "", "refresh");
            Assert.Equal(CodeRetour.Ok, jetons[1].CodeRetour);
            // The stub creates a new random token on each call and removes the refresh token it
            // consumes, so both values must differ.
            Assert.NotEqual(jetons[0].AccessToken, jetons[1].AccessToken);
            Assert.NotEqual(jetons[0].RefreshToken, jetons[1].RefreshToken);
        }

        [Fact]
        public void RefreshAvecUnTokenInconnuEstEnErreur()
        {
            // "inconnu" was never issued by the provider, so its TryRemove fails and the answer is
            // invalid_grant.
            var jeton = Lancer(true, "secret", "inconnu", "refresh")[0];
            Assert.Equal(CodeRetour.RefreshEnErreur, jeton.CodeRetour);
            Assert.NotEmpty(jeton.ErreurDescription!);
        }

        [Fact]
        public void LoginAvecUnMauvaisSecretEstEnErreur()
        {
            Assert.Equal(CodeRetour.LoginEnErreur, Lancer(true, "faux", "", "")[0].CodeRetour);
        }

        [Fact]
        public void SansFournisseurLoginEtRefreshSeTerminentEnExceptionEtGardentLesTokens()
        {
            // With no provider running, the file's refresh token "ancien" must survive both failed
            // runs.
            var jetons = Lancer(false, "secret", "ancien", "", "refresh");
            Assert.Equal(CodeRetour.LoginEnException, jetons[0].CodeRetour);
            Assert.Equal(CodeRetour.RefreshEnException, jetons[1].CodeRetour);
            Assert.All(jetons, jeton => Assert.True(jeton.ErreurDescription?.Length > 0 && jeton.RefreshToken == "ancien"));
        }
    }
}
