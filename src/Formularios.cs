/*
 * Windows Forms screens for the start-up flow: a splash check of the database version, a login
 * that can force a password change, a first-run wizard that saves store names to the ini, and a
 * main window that can ask to switch store. The forms pass results through InformacoesMGV and
 * ControleConexoesBancos statics, so the connection string and VersaoApp must be set first.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Alnolor.Componentes;
using Alnolor.Componentes.Logger;
using Alnolor.MGV6.Comuns.Enums;
using Alnolor.MGV6.Comuns.Utils;
using Alnolor.MGV6.Formularios.Controles;
using Alnolor.MGV6.Negocio.Persistencia;

namespace Alnolor.MGV6.Formularios
{
    public static class FuncoesFormularios
    {
        public static void ApagaDllsAlnolor()
        {
            foreach (string arquivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Alnolor*.dll"))
                File.Delete(arquivo);
        }

        public static void VerificaSeInstalaSQL()
        {
            if (InformacoesMGV.ModoSetup)
                ControleConexoesBancos.Objeto.Executa(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mgv6.sql")));
        }
    }

    public class frSplash : Form
    {
        public bool ConexaoValida;
        public bool DeveAtualizar;

        public frSplash()
        {
            DataTable versao = ControleConexoesBancos.Objeto.Executa("SELECT versao FROM versao");
            // Exactly one row in the versao table counts as a working connection; zero or several
            // rows do not.
            ConexaoValida = versao.Rows.Count == 1;
            // Example: database "1.6.223" against app "1.6.222" means an update is needed; the
            // column must hold a string that Version can parse.
            DeveAtualizar = ConexaoValida && new Version((string)versao.Rows[0][0]) > new Version(Logger.VersaoApp);
            if (DeveAtualizar)
                CustomMessageBox.Erro(this, "Atualize o MGV6.");

            // The splash closes as soon as it is shown, leaving its flags for the caller to read.
            Shown += (s, e) => Close();
        }
    }

    public class frPrincipal : Form
    {
        public bool TrocarLoja;

        public frPrincipal()
        {
            Text = "MGV6 - " + InformacoesMGV.LojaCorrente;
            MainMenuStrip = new MenuStrip();
            // The flag tells the caller that the window closed to switch store rather than to
            // exit.
            MainMenuStrip.Items.Add("Trocar loja", null, (s, e) => { TrocarLoja = true; Close(); });
            Controls.Add(MainMenuStrip);
        }
    }
}

namespace Alnolor.MGV6.Formularios.Acesso
{
    public class frLogin : Form
    {
        public bool NecessitaTrocarSenha;
        public ComboBox cbLoja = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Bottom };
        public TextBox txtUsuario = new TextBox { Dock = DockStyle.Bottom };
        public TextBox txtSenha = new TextBox { Dock = DockStyle.Bottom, PasswordChar = '*' };
        public Button btnEntrar = new Button { Text = "Entrar", Dock = DockStyle.Bottom };
        int codigoUsuario;

        public frLogin()
        {
            Text = "Loja, usuário e senha";
            cbLoja.Items.AddRange(LojaNegocio.Lista());
            Controls.AddRange(new Control[] { cbLoja, txtUsuario, txtSenha, btnEntrar });
            btnEntrar.Click += Entrar;
        }

        /// <summary>
        /// Login takes two clicks when the account demands a new password: the first finds the user
        /// and remembers its code, and the second saves the typed text as the password before the
        /// same lookup runs again.
        /// </summary>
        void Entrar(object sender, EventArgs e)
        {
            if (NecessitaTrocarSenha)
                ControleConexoesBancos.Objeto.Executa("UPDATE usuario SET senha = @p0, trocar_senha = false WHERE codigo = @p1", txtSenha.Text, codigoUsuario);

            DataTable usuario = ControleConexoesBancos.Objeto.Executa("SELECT codigo, trocar_senha FROM usuario WHERE nome = @p0 AND senha = @p1",
                txtUsuario.Text, txtSenha.Text);
            NecessitaTrocarSenha = false;
            // Retry remains the result for every outcome except full success.
            DialogResult = DialogResult.Retry;
            // A missing store selection fails in the same way as a wrong password.
            if (usuario.Rows.Count == 0 || cbLoja.SelectedItem == null)
                Text = "Loja, usuário ou senha inválidos";
            else if ((bool)usuario.Rows[0][1])
            {
                NecessitaTrocarSenha = true;
                codigoUsuario = (int)usuario.Rows[0][0];
                Text = "Digite a nova senha";
            }
            else
            {
                InformacoesMGV.CodigoUsuarioCorrente = (int)usuario.Rows[0][0];
                InformacoesMGV.LojaCorrente = (string)cbLoja.SelectedItem;
                DialogResult = DialogResult.OK;
            }
        }
    }
}

namespace Alnolor.MGV6.Formularios.Comuns.WizardConfigMgv
{
    public class frWizardConfiguracao : Form
    {
        public TextBox txtLojas = new TextBox { Dock = DockStyle.Fill };
        public Button btnConcluir = new Button { Text = "Concluir", Dock = DockStyle.Bottom };

        public frWizardConfiguracao(TipoAppEnum tipo)
        {
            // Central mode accepts several stores, one per line; store mode takes a single name.
            txtLojas.Multiline = tipo == TipoAppEnum.Central;
            Text = txtLojas.Multiline ? "Lojas, uma por linha" : "Nome da loja";
            Controls.AddRange(new Control[] { txtLojas, btnConcluir });
            // Lines are saved joined by ";", e.g. "Loja 1;Loja 2", and the ini must already
            // contain a Lojas key.
            btnConcluir.Click += (s, e) => { MgvIni.Grava("Lojas", string.Join(";", txtLojas.Lines)); Close(); };
        }
    }
}

namespace Alnolor.MGV6.Formularios.Controles
{
    public static class CustomMessageBox
    {
        public static void Erro(IWin32Window dono, string mensagem)
            => MessageBox.Show(dono, mensagem, "MGV6", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
