namespace screen_reader.Languages
{
    public class RussianLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Русский (Russian)"; } }

        public override string Menu { get { return "меню"; } }
        public override string WebBrowser { get { return "веб-браузер"; } }
        public override string Open { get { return "открытый"; } }
        public override string SaveAs { get { return "сохранить"; } }
        public override string Paste { get { return "вставить"; } }
        public override string Play { get { return "Воспроизвести"; } }
        public override string Pause { get { return "Приостановить"; } }
        public override string Next { get { return "вперед"; } }
        public override string Previous { get { return "назад"; } }
        public override string Stop { get { return "остановить"; } }
        public override string Clear { get { return "очистить"; } }
        public override string Language { get { return "язык"; } }
        public override string Voice { get { return "голосовая метка"; } }
        public override string Speed { get { return "скорость"; } }
        public override string Faster { get { return "быстрее"; } }
        public override string Slower { get { return "медленнее"; } }
    }
}
