namespace screen_reader.Languages
{
    public abstract class LanguageBase
    {
        public abstract string LanguageName { get; }

        public abstract string Menu { get; }
        public abstract string WebBrowser { get; }
        public abstract string Open { get; }
        public abstract string SaveAs { get; }
        public abstract string Paste { get; }
        public abstract string Play { get; }
        public abstract string Pause { get; }
        public string PlayPause => $"{Play}/{Pause}";
        public abstract string Next { get; }
        public abstract string Previous { get; }
        public abstract string Stop { get; }
        public abstract string Clear { get; }
        public abstract string Language { get; }
        public abstract string Voice { get; }
        public abstract string Speed { get; }
        public abstract string Faster { get; }
        public abstract string Slower { get; }
    }
}
