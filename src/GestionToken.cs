using System.Text.Json;

namespace AccesWebValvidexNetCore
{
    /// <summary>
    /// Le fichier d'echange avec le programme appelant : identification du client et tokens
    /// </summary>
    public class GestionToken
    {
        public static JsonSerializerOptions optionsJson = new JsonSerializerOptions { WriteIndented = true };
        public static TypeDemande TypeDeDemande;
        public Identification Identification { get; set; } = new Identification();
        public TokenWebValvidex TokenWebValvidex { get; set; } = new TokenWebValvidex();

        /// <summary>
        /// Lecture du fichier
        /// </summary>
        public static GestionToken Charger(string fichier)
        {
            return JsonSerializer.Deserialize<GestionToken>(File.ReadAllText(fichier), optionsJson)!;
        }

        /// <summary>
        /// Ecriture du fichier
        /// </summary>
        public void Enregistrer(string fichier)
        {
            File.WriteAllText(fichier, JsonSerializer.Serialize(this, optionsJson));
        }
    }

    /// <summary>
    /// Type de demande
    /// </summary>
    public enum TypeDemande
    {
        Login,
        Refresh
    }

    /// <summary>
    /// Identification du client aupres du fournisseur
    /// </summary>
    public class Identification
    {
        public string ClientId { get; set; } = "";
        public string ClientSecret { get; set; } = "";
        public string RedirectUri { get; set; } = "";
    }
}
