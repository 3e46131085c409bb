namespace screen_reader.Languages
{
    public class GermanLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Deutsch (German)"; } }

        public override string Menu { get { return "Menü"; } }
        public override string WebBrowser { get { return "Webbrowser"; } }
        public override string Open { get { return "Öffnen"; } }
        public override string SaveAs { get { return "Speichern unter"; } }
        public override string Paste { get { return "Einfügen"; } }
        public override string Play { get { return "Wiedergeben"; } }
        public override string Pause { get { return "Anhalten"; } }
        public override string Next { get { return "Weiter"; } }
        public override string Previous { get { return "Zurück"; } }
        public override string Stop { get { return "Beenden"; } }
        public override string Clear { get { return "Löschen"; } }
        public override string Language { get { return "Sprache"; } }
        public override string Voice { get { return "Stimme"; } }
        public override string Speed { get { return "Geschwindigkeit"; } }
        public override string Faster { get { return "Schneller"; } }
        public override string Slower { get { return "Langsamer"; } }
    }
}
