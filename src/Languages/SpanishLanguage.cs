namespace screen_reader.Languages
{
    public class SpanishLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Español (Spanish)"; } }

        public override string Menu { get { return "Menú"; } }
        public override string WebBrowser { get { return "Explorador Web"; } }
        public override string Open { get { return "Abrir"; } }
        public override string SaveAs { get { return "Guardar"; } }
        public override string Paste { get { return "Pegar"; } }
        public override string Play { get { return "Reproducir"; } }
        public override string Pause { get { return "Pausar"; } }
        public override string Next { get { return "Siguiente"; } }
        public override string Previous { get { return "Anterior"; } }
        public override string Stop { get { return "Detener"; } }
        public override string Clear { get { return "Borrar"; } }
        public override string Language { get { return "Idioma"; } }
        public override string Voice { get { return "Voz"; } }
        public override string Speed { get { return "Velocidad"; } }
        public override string Faster { get { return "Más rápido"; } }
        public override string Slower { get { return "Más lento"; } }
    }
}
