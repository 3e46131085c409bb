namespace screen_reader.Languages
{
    public class KoreanLanguage : LanguageBase
    {
        public override string LanguageName { get { return "한국어 (Korean)"; } }

        public override string Menu { get { return "메뉴"; } }
        public override string WebBrowser { get { return "웹 브라우저"; } }
        public override string Open { get { return "열기"; } }
        public override string SaveAs { get { return "저장"; } }
        public override string Paste { get { return "붙여넣다"; } }
        public override string Play { get { return "재생하다"; } }
        public override string Pause { get { return "일시 중지하다"; } }
        public override string Next { get { return "다음"; } }
        public override string Previous { get { return "이전"; } }
        public override string Stop { get { return "중지"; } }
        public override string Clear { get { return "지우기"; } }
        public override string Language { get { return "언어"; } }
        public override string Voice { get { return "음성"; } }
        public override string Speed { get { return "속도"; } }
        public override string Faster { get { return "빠름"; } }
        public override string Slower { get { return "느림"; } }
    }
}
