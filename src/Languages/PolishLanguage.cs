namespace screen_reader.Languages
{
    public class PolishLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Polski (Polish)"; } }

        public override string Menu { get { return "Menu"; } }
        public override string WebBrowser { get { return "Przeglądarka sieci Web"; } }
        public override string Open { get { return "Otwórz"; } }
        public override string SaveAs { get { return "Zapisz"; } }
        public override string Paste { get { return "Wkleić"; } }
        public override string Play { get { return "Odtworzyć"; } }
        public override string Pause { get { return "Wstrzymaj"; } }
        public override string Next { get { return "Dalej"; } }
        public override string Previous { get { return "Poprzedni"; } }
        public override string Stop { get { return "Zatrzymaj"; } }
        public override string Clear { get { return "Wyczyść"; } }
        public override string Language { get { return "Język"; } }
        public override string Voice { get { return "Głos"; } }
        public override string Speed { get { return "Szybkość"; } }
        public override string Faster { get { return "Szybciej"; } }
        public override string Slower { get { return "Wolniej"; } }
    }
}
