/*
 * Reads the store list from the ini and decides whether the user must pick a store.
 */
using System;
using Alnolor.MGV6.Comuns.Utils;

namespace Alnolor.MGV6.Negocio.Persistencia
{
    public static class LojaNegocio
    {
        public static string[] Lista() => MgvIni.Le("Lojas").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        public static bool VerificaTrocarLoja()
        {
            string[] lojas = Lista();
            // Zero or several stores need a choice, while exactly one is taken as current.
            if (lojas.Length != 1)
                return true;

            InformacoesMGV.LojaCorrente = lojas[0];
            return false;
        }
    }
}
