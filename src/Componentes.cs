/*
 * Writes timestamped lines to a log file next to the executable and runs parameterized PostgreSQL
 * queries through one shared settings object, whose connection string must be set before any query
 * runs.
 */
using System;
using System.Data;
using System.IO;
using Npgsql;

namespace Alnolor.Componentes.Logger
{
    public static class Logger
    {
        public static string VersaoApp;
        public static string NomeAplicacao;
        public static bool RealizaLimpezaLogsAoLogar;
        /// <summary>
        /// Optional category mapper; when it is null or returns null, the raw category is written
        /// instead.
        /// </summary>
        public static Func<string, string> Traducao;

        /// <summary>
        /// Appends one space-separated line, e.g. "&lt;now&gt; 1.6.222 Erro text", to NomeAplicacao
        /// + ".log" in the base directory.
        /// </summary>
        public static void Loga(string categoria, string texto)
            => File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NomeAplicacao + ".log"),
                string.Join(" ", DateTime.Now, VersaoApp, Traducao?.Invoke(categoria) ?? categoria, texto) + Environment.NewLine);
    }
}

namespace Alnolor.Componentes
{
    public class ControleConexoesBancos
    {
        public static readonly ControleConexoesBancos Objeto = new ControleConexoesBancos();
        public string StringConexao;
        public bool GerarExcecaoSeFaltarBancoControlado;

        public DataTable Executa(string sql, params object[] valores)
        {
            NpgsqlCommand comando = new NpgsqlCommand(sql, new NpgsqlConnection(StringConexao));
            // Each value becomes parameter p0, p1 and so on in order, so the SQL must refer to
            // them as @p0, @p1.
            for (int i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("p" + i, valores[i]);

            DataTable tabela = new DataTable();
            new NpgsqlDataAdapter(comando).Fill(tabela);
            return tabela;
        }
    }
}
