/*
 * Reads and rewrites key=value lines of MGV6.ini in the base directory, turns command-line
 * switches and ini values into process-wide static settings, holds a single-instance file lock and
 * formats exception chains. DefineInformacoesMGV has to run before any database call, because it
 * copies the ini connection string into the shared connection object.
 */
using System;
using System.IO;
using System.Linq;
using Alnolor.Componentes;
using Alnolor.Componentes.Logger;
using Alnolor.MGV6.Formularios.Controles;

namespace Alnolor.MGV6.Comuns
{
    public enum CategoriaLogAplicacao { Erro }

    public static class LoggerApp
    {
        /// <summary>
        /// Joins file, method, user, message and the exception's text with spaces into one log
        /// entry under the category's enum name.
        /// </summary>
        public static void GeraLog(CategoriaLogAplicacao categoria, Exception ex, string arquivo, string metodo, int usuario,
            string mensagem, bool exibeMensagem = false, bool encerraAplicacao = false)
            => Logger.Loga(categoria.ToString(), string.Join(" ", arquivo, metodo, usuario, mensagem, ex));
    }
}

namespace Alnolor.MGV6.Comuns.Enums
{
    public enum TipoAppEnum { Central, Loja }
}

namespace Alnolor.MGV6.Comuns.Utils
{
    public static class MgvIni
    {
        static string Arquivo => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MGV6.ini");

        public static bool MGV_ApenasUmaInstanciaRodando => Le("ApenasUmaInstanciaRodando") == "1";

        /// <summary>
        /// Returns the text after the first line starting with "chave=", or null when no line
        /// matches; the match is case-sensitive and the file must exist.
        /// </summary>
        public static string Le(string chave)
            => File.ReadAllLines(Arquivo).FirstOrDefault(l => l.StartsWith(chave + "="))?.Substring(chave.Length + 1);

        public static void Grava(string chave, string valor)
        {
            string[] linhas = File.ReadAllLines(Arquivo);
            // The key must already be present, because only existing lines are replaced and none
            // are appended.
            linhas[Array.FindIndex(linhas, l => l.StartsWith(chave + "="))] = chave + "=" + valor;
            File.WriteAllLines(Arquivo, linhas);
        }
    }

    public static class InformacoesMGV
    {
        public static bool ModoSetup;
        public static bool ModoCentralLoja;
        public static int CodigoUsuarioCorrente;
        public static string LojaCorrente;

        public static bool RodouWizard
        {
            get => MgvIni.Le("RodouWizard") == "1";
            set => MgvIni.Grava("RodouWizard", value ? "1" : "0");
        }

        public static void DefineInformacoesMGV(string[] args)
        {
            ModoSetup = args.Contains("/setup");
            ModoCentralLoja = args.Contains("/central");
            ControleConexoesBancos.Objeto.StringConexao = MgvIni.Le("Conexao");
        }
    }

    public static class Funcoes
    {
        static FileStream trava;

        /// <summary>
        /// Log categories are looked up as ini keys: "Erro" with no "Erro=" line yields null, so
        /// Loga falls back to writing "Erro".
        /// </summary>
        public static void AssociaTraducaoLogger() => Logger.Traducao = MgvIni.Le;

        public static bool UnicaInstancia(bool exibeMensagem)
        {
            try
            {
                // The stream is kept in a static field so the lock on byte 0 lasts while the
                // process runs; a second lock on the same file fails with IOException.
                trava = new FileStream(Path.GetTempPath() + "MGV6.lock", FileMode.OpenOrCreate);
                trava.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                if (exibeMensagem)
                    CustomMessageBox.Erro(null, "O MGV6 já está aberto.");

                return false;
            }
        }

        /// <summary>
        /// Example: an outer "A" wrapping an inner "B" gives "A", a newline, then "B".
        /// </summary>
        public static string TrataErro(Exception ex)
            => ex.InnerException == null ? ex.Message : ex.Message + Environment.NewLine + TrataErro(ex.InnerException);
    }
}
