namespace screen_reader.Languages
{
    public class EnglishLanguage : LanguageBase
    {
        public override string LanguageName { get { return "English"; } }

        public override string Menu { get { return "Menu"; } }
        public override string WebBrowser { get { return "Web Browser"; } }
        public override string Open { get { return "Open"; } }
        public override string SaveAs { get { return "Save As"; } }
        public override string Paste { get { return "Paste"; } }
        public override string Play { get { return "Play"; } }
        public override string Pause { get { return "Pause"; } }
        public override string Next { get { return "Next"; } }
        public override string Previous { get { return "Previous"; } }
        public override string Stop { get { return "Stop"; } }
        public override string Clear { get { return "Clear"; } }
        public override string Language { get { return "Language"; } }
        public override string Voice { get { return "Voice"; } }
        public override string Speed { get { return "Speed"; } }
        public override string Faster { get { return "Faster"; } }
        public override string Slower { get { return "Slower"; } }
    }
}
