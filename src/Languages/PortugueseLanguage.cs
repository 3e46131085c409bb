namespace screen_reader.Languages
{
    public class PortugueseLanguage : LanguageBase
    {
        public override string LanguageName { get { return "Português (Portuguese)"; } }

        public override string Menu { get { return "Menu"; } }
        public override string WebBrowser { get { return "Web browser"; } }
        public override string Open { get { return "Abrir"; } }
        public override string SaveAs { get { return "Guardar"; } }
        public override string Paste { get { return "Colar"; } }
        public override string Play { get { return "Reproduzir"; } }
        public override string Pause { get { return "Pausa"; } }
        public override string Next { get { return "Seguinte"; } }
        public override string Previous { get { return "Anterior"; } }
        public override string Stop { get { return "Parar"; } }
        public override string Clear { get { return "Limpar"; } }
        public override string Language { get { return "Idioma"; } }
        public override string Voice { get { return "Voz"; } }
        public override string Speed { get { return "Velocidade"; } }
        public override string Faster { get { return "Mais rápido"; } }
        public override string Slower { get { return "Mais lento"; } }
    }
}
