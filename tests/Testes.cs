/*
 * Runs the whole start-up path against a live database: setup script, splash check, two-store
 * wizard, forced password change, main window switch request and the single-instance lock. The
 * steps depend on their order, because each writes static state or ini keys that the next one
 * reads.
 */
using Alnolor.Componentes.Logger;
using Alnolor.MGV6.Comuns.Enums;
using Alnolor.MGV6.Comuns.Utils;
using Alnolor.MGV6.Formularios;
using Alnolor.MGV6.Formularios.Acesso;
using Alnolor.MGV6.Formularios.Comuns.WizardConfigMgv;
using Alnolor.MGV6.Negocio.Persistencia;
using Xunit;

namespace Alnolor.MGV6.Testes
{
    public class Testes
    {
        [Fact]
        public void SetupLoginETrocaDeLoja()
        {
            Logger.VersaoApp = "1.6.222";
            InformacoesMGV.DefineInformacoesMGV(new[] { "/setup" });
            FuncoesFormularios.VerificaSeInstalaSQL();
            Assert.True(new frSplash().ConexaoValida);

            frWizardConfiguracao wizard = new frWizardConfiguracao(TipoAppEnum.Central);
            wizard.Show();
            wizard.txtLojas.Text = "Loja 1\nLoja 2";
            wizard.btnConcluir.PerformClick();
            Assert.True(LojaNegocio.VerificaTrocarLoja());

            frLogin login = new frLogin();
            login.Show();
            // Index 1 picks "Loja 2" from the list the wizard saved.
            login.cbLoja.SelectedIndex = 1;
            login.txtUsuario.Text = "admin";
            login.txtSenha.Text = "admin";
            login.btnEntrar.PerformClick();
            // The test expects admin/admin to be flagged for a password change after the setup
            // script.
            Assert.True(login.NecessitaTrocarSenha);
            login.txtSenha.Text = "nova";
            login.btnEntrar.PerformClick();
            Assert.Equal("Loja 2", InformacoesMGV.LojaCorrente);

            frPrincipal principal = new frPrincipal();
            principal.Show();
            principal.MainMenuStrip.Items[0].PerformClick();
            Assert.True(principal.TrocarLoja);
            Assert.Contains("Loja 2", principal.Text);

            // The first call takes the lock; the second, from the same process, must fail.
            Assert.True(Funcoes.UnicaInstancia(false));
            Assert.False(Funcoes.UnicaInstancia(false));
        }
    }
}
