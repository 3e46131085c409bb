namespace screen_reader.Languages
{
    public class ChineseLanguage : LanguageBase
    {
        public override string LanguageName { get { return "中文 (Chinese)"; } }

        public override string Menu { get { return "功能表"; } }
        public override string WebBrowser { get { return "網頁瀏覽器"; } }
        public override string Open { get { return "開啟"; } }
        public override string SaveAs { get { return "儲存"; } }
        public override string Paste { get { return "粘贴"; } }
        public override string Play { get { return "播放"; } }
        public override string Pause { get { return "暫停"; } }
        public override string Next { get { return "下一步"; } }
        public override string Previous { get { return "上一步"; } }
        public override string Stop { get { return "停止"; } }
        public override string Clear { get { return "清除"; } }
        public override string Language { get { return "語言"; } }
        public override string Voice { get { return "語音"; } }
        public override string Speed { get { return "速度"; } }
        public override string Faster { get { return "快速"; } }
        public override string Slower { get { return "慢速"; } }
    }
}
