namespace screen_reader.Languages
{
    public class ItalianLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Italiano (Italian)"; } }

        public override string Menu { get { return "Menu"; } }
        public override string WebBrowser { get { return "Browser Web"; } }
        public override string Open { get { return "Apri"; } }
        public override string SaveAs { get { return "Salva"; } }
        public override string Paste { get { return "Incollare"; } }
        public override string Play { get { return "Riprodurre"; } }
        public override string Pause { get { return "Sospendere"; } }
        public override string Next { get { return "Avanti"; } }
        public override string Previous { get { return "Precedente"; } }
        public override string Stop { get { return "Arresta"; } }
        public override string Clear { get { return "Cancella"; } }
        public override string Language { get { return "Lingua"; } }
        public override string Voice { get { return "Voce"; } }
        public override string Speed { get { return "Velocità"; } }
        public override string Faster { get { return "Più veloce"; } }
        public override string Slower { get { return "Più lento"; } }
    }
}
