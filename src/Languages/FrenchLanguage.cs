namespace screen_reader.Languages
{
    public class FrenchLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Français (French)"; } }

        public override string Menu { get { return "Menu"; } }
        public override string WebBrowser { get { return "Navigateur Web"; } }
        public override string Open { get { return "Ouvrir"; } }
        public override string SaveAs { get { return "Enregistrer"; } }
        public override string Paste { get { return "Coller"; } }
        public override string Play { get { return "Lire"; } }
        public override string Pause { get { return "Suspendre"; } }
        public override string Next { get { return "Suivant"; } }
        public override string Previous { get { return "Précédent"; } }
        public override string Stop { get { return "Arrêter"; } }
        public override string Clear { get { return "Effacer"; } }
        public override string Language { get { return "Langue"; } }
        public override string Voice { get { return "Voix"; } }
        public override string Speed { get { return "Vitesse"; } }
        public override string Faster { get { return "Rapide"; } }
        public override string Slower { get { return "Lente"; } }
    }
}
