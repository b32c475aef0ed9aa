namespace AccesWebValvidexNetCore
{
    /// <summary>
    /// Les tokens rendus au programme appelant, ou le code retour et l'erreur
    /// </summary>
    public class TokenWebValvidex
    {
        public CodeRetour CodeRetour { get; set; }
        public string? ErreurDescription { get; set; } = "";
        public string AccessToken { get; set; } = "";
        public string RefreshToken { get; set; } = "";
        public DateTimeOffset AccessTokenExpiration { get; set; }

        /// <summary>
        /// Remise a zero
        /// </summary>
        public void Raz()
        {
            CodeRetour = CodeRetour.Ok;
            ErreurDescription = AccessToken = RefreshToken = "";
            AccessTokenExpiration = default;
        }

        /// <summary>
        /// Memorise l'expiration de l'access token
        /// </summary>
        public void SetAccessTokenExpiration(DateTimeOffset expiration)
        {
            AccessTokenExpiration = expiration;
        }
    }

    /// <summary>
    /// Code retour rendu au programme appelant
    /// </summary>
    public enum CodeRetour
    {
        Ok,
        LoginEnErreur,
        LoginEnException,
        AnnulationUtilisateur,
        RefreshEnErreur,
        RefreshEnException
    }
}
