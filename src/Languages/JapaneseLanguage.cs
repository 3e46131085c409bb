namespace screen_reader.Languages
{
    public class JapaneseLanguage : LanguageBase
    {
        public override string LanguageName { get { return "日本語 (Japanese)"; } }

        public override string Menu { get { return "メニュー"; } }
        public override string WebBrowser { get { return "Web ブラウザ"; } }
        public override string Open { get { return "開く"; } }
        public override string SaveAs { get { return "保存"; } }
        public override string Paste { get { return "貼り付け"; } }
        public override string Play { get { return "再生"; } }
        public override string Pause { get { return "一時停止"; } }
        public override string Next { get { return "次へ"; } }
        public override string Previous { get { return "前へ"; } }
        public override string Stop { get { return "停止"; } }
        public override string Clear { get { return "クリア"; } }
        public override string Language { get { return "言語"; } }
        public override string Voice { get { return "音声"; } }
        public override string Speed { get { return "速度"; } }
        public override string Faster { get { return "進んで"; } }
        public override string Slower { get { return "遅れて"; } }
    }
}
