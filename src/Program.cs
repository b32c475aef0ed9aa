namespace AccesWebValvidexNetCore
{
    /// <summary>
    /// Point d'entree : AccesWebValvidexNetCore.exe fichier.json [refresh] [debug]
    /// </summary>
    internal static class Program
    {
        public static bool Debug;
        public static GestionToken GestionToken = new GestionToken();

        /// <summary>
        /// Lit le fichier, lance la demande puis reecrit le fichier
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Debug = args.Contains("debug");
            GestionToken.TypeDeDemande = args.Contains("refresh") ? TypeDemande.Refresh : TypeDemande.Login;
            GestionToken = GestionToken.Charger(args[0]);
            Application.Run(new FormLancement());
            GestionToken.Enregistrer(args[0]);
        }
    }
}
