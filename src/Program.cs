/*
 * Starts an AlveRelServer on the port given as the first argument, with logging on, and prints its
 * version and port. It then waits for Enter and clears Ativar.
 */
using BibliotecaLorrelinAlveRel.Common;
using System;

namespace BibliotecaLorrelinAlveRel
{
    internal class Program
    {
        static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException; a non-numeric one makes
            // int.Parse throw FormatException.
            AlveRelServer servidor = new AlveRelServer(int.Parse(args[0]));
            servidor.AtivarLog = true;
            servidor.Connect();
            Console.WriteLine("AlveRelServer " + AlveRelServer.Versao() + " na porta " + args[0] + ". Enter encerra.");
            Console.ReadLine();
            // Clearing Ativar is the only step taken after Enter.
            servidor.Ativar = false;
        }
    }
}
