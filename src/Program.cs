/*
 * Runs the application's startup and session loop. It deletes leftover libraries, sets up
 * rendering, UI-thread error logging and the logger, then checks the single-instance rule. If the
 * splash check passes, it may show the setup wizard and then repeats login and the main window for
 * as long as the user asks to switch store. The static flag carries that switch request from the
 * main window into the next login round.
 */
using System;
using System.Windows.Forms;
using Alnolor.Componentes.Logger;
using Alnolor.MGV6.Comuns;
using Alnolor.MGV6.Comuns.Utils;
using Alnolor.MGV6.Formularios;
using Alnolor.MGV6.Formularios.Acesso;
using Alnolor.MGV6.Formularios.Comuns.WizardConfigMgv;
using Alnolor.MGV6.Formularios.Controles;
using Alnolor.MGV6.Negocio.Persistencia;

namespace Alnolor.MGV6
{
    static class Program
    {
        /// <summary>
        /// Holds the main window's switch-store result. While true, cancelling the login does not
        /// exit, and the main window opens again. ExecutaLogin clears it when a retry comes with a
        /// password change.
        /// </summary>
        static bool solicitadoTrocarLoja;

        static void VerificaSeExecutaWizard()
        {
            //Mostra primeiro wizard das configuração do MGV.
            if (InformacoesMGV.ModoSetup && !InformacoesMGV.RodouWizard)
            {
                // The wait cursor stays until Main resets it after the wizard returns.
                Cursor.Current = Cursors.WaitCursor;

                Form frwz;

                if (InformacoesMGV.ModoCentralLoja)
                    frwz = new frWizardConfiguracao(Comuns.Enums.TipoAppEnum.Central);
                else
                    frwz = new frWizardConfiguracao(Comuns.Enums.TipoAppEnum.Loja);

                frwz.ShowDialog();
                frwz.Dispose();
                // Set after the wizard closes, whatever its result, so later calls skip it.
                InformacoesMGV.RodouWizard = true;
            }
        }

        static bool ExecutaSplash()
        {
            bool continuar = false;

            using (frSplash frm = new frSplash())
            {
                frm.ShowDialog();
                // Both values are read before the form is disposed. A failed connection or a
                // pending update makes Main end without login.
                continuar = frm.ConexaoValida && !frm.DeveAtualizar;
            }

            return continuar;
        }

        static DialogResult ExecutaLogin()
        {
            DialogResult dr = DialogResult.None;

            using (frLogin frm = new frLogin())
            {
                // Any result other than OK or Cancel, such as Retry, shows the same form instance
                // again.
                do
                {
                    dr = frm.ShowDialog();

                    // A retry that needs a password change drops the pending switch request, so a
                    // later Cancel ends the program.
                    if ((dr == DialogResult.Retry) && (frm.NecessitaTrocarSenha))
                    {
                        solicitadoTrocarLoja = false;
                    }

                } while ((dr != DialogResult.OK) && (dr != DialogResult.Cancel));
            }

            return dr;
        }

        static bool AbreTelaPrincipal()
        {
            bool trocarLoja = false;

            using (frPrincipal frm = new frPrincipal())
            {
                // Blocks until the main form closes, so TrocarLoja is read only after the user
                // leaves the window.
                Application.Run(frm);
                trocarLoja = frm.TrocarLoja;
            }

            return trocarLoja;
        }

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // A failure here is ignored so startup still continues.
                try { FuncoesFormularios.ApagaDllsAlnolor(); }
                catch { }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // UI-thread exceptions are only logged, without a message, and the message loop
                // keeps running.
                Application.ThreadException += ApplicationThreadException;

                Alnolor.Componentes.ControleConexoesBancos.Objeto.GerarExcecaoSeFaltarBancoControlado = true;

                Logger.VersaoApp = "1.6.222";
                Logger.NomeAplicacao = "MGV6";
                Logger.RealizaLimpezaLogsAoLogar = false;
                Funcoes.AssociaTraducaoLogger();
                InformacoesMGV.DefineInformacoesMGV(args);

                FuncoesFormularios.VerificaSeInstalaSQL();

                // UnicaInstancia is evaluated only when the setting requires a single instance.
                if (!MgvIni.MGV_ApenasUmaInstanciaRodando || Funcoes.UnicaInstancia(true))
                {
                    if (ExecutaSplash())
                    {
                        //Mostra primeiro wizard das configuração do MGV.
                        VerificaSeExecutaWizard();

                        Cursor.Current = Cursors.Default;
                        bool sair = false;

                        do 
                        {
                            // When this is false, no login is shown and the main window opens
                            // directly.
                            bool precisaLogarModoLoja = LojaNegocio.VerificaTrocarLoja();

                            if (precisaLogarModoLoja)
                            {
                                DialogResult dr = ExecutaLogin();
                                // For example, a store switch followed by a cancelled login leaves
                                // sair false, and the main window opens again.
                                if ((dr == DialogResult.Cancel) && (!solicitadoTrocarLoja))
                                    sair = true;
                            }

                            if (!sair)
                            {
                                solicitadoTrocarLoja = AbreTelaPrincipal();
                                if (!solicitadoTrocarLoja)
                                    sair = true;
                            }

                        } while (!sair);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerApp.GeraLog(CategoriaLogAplicacao.Erro, ex, "Program.cs", System.Reflection.MethodBase.GetCurrentMethod().Name,
                    InformacoesMGV.CodigoUsuarioCorrente, Funcoes.TrataErro(ex));

                // A new Form serves as the owner because no main window may exist at this point.
                CustomMessageBox.Erro(new Form(), Funcoes.TrataErro(ex));
            }
        }

        static void ApplicationThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            LoggerApp.GeraLog(CategoriaLogAplicacao.Erro, e.Exception, "Program.cs", System.Reflection.MethodBase.GetCurrentMethod().Name, InformacoesMGV.CodigoUsuarioCorrente, string.Empty, false, false);
        }
    }
}
