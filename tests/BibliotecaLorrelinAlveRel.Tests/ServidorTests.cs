/*
 * Checks the server's own behaviour apart from fiscal services: the versao reply and its log line,
 * a certificate password kept out of the log, connection close on client shutdown, restart after
 * stopping, and errors for unknown commands and types. Most tests use the shared fixture's server.
 * The restart test builds its own AlveRelServer on a fresh port, so stopping it leaves the shared
 * one running.
 */
using BibliotecaLorrelinAlveRel.Common;
using System;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace BibliotecaLorrelinAlveRel.Tests
{
    [Collection("Servidor")]
    public class ServidorTests
    {
        private readonly ServidorFixture servidor;

        public ServidorTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void VersaoRespondeADataDaVersaoELogaOComando()
        {
            var resposta = servidor.Enviar(null, "versao");

            Assert.Equal(("Informe", "2024-02-01"), resposta);
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", DateTime.Now.ToString("yyyyMMdd") + ".log");
            // FileShare.ReadWrite keeps the open from failing if the server still holds the day's
            // log file open for writing.
            using (StreamReader leitor = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("executou o comando versao", leitor.ReadToEnd());
        }

        [Fact]
        public void LogNaoGuardaASenhaDoCertificado()
        {
            // The password rides on an ordinary versao command as a parameter. The whole day's log
            // must then lack it.
            servidor.Enviar(null, "versao", ("asenhacertificado", "SenhaDoA1Teste"));

            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", DateTime.Now.ToString("yyyyMMdd") + ".log");
            using (StreamReader leitor = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.DoesNotContain("SenhaDoA1Teste", leitor.ReadToEnd());
        }

        [Fact]
        public void ServidorFechaAConexaoQuandoOClienteEncerra()
        {
            using (TcpClient cliente = new TcpClient("127.0.0.1", servidor.Porta))
            {
                cliente.GetStream().ReadTimeout = 15000;
                // Shutting down only the send side signals the end of the request. Read returning
                // 0 means the server closed its side within 15 seconds; a timeout throws instead.
                cliente.Client.Shutdown(SocketShutdown.Send);
                Assert.Equal(0, cliente.GetStream().Read(new byte[16], 0, 16));
            }
        }

        [Fact]
        public void ServidorParadoVoltaAAtenderQuandoReativado()
        {
            int porta = ServidorFixture.PortaLivre();
            AlveRelServer outro = new AlveRelServer(porta);
            outro.Connect();
            try
            {
                // Switching Ativar off and then on must leave the server answering on the same
                // port.
                outro.Ativar = false;
                outro.Ativar = true;
                Assert.Equal(("Informe", "2024-02-01"), ServidorFixture.EnviarPara(porta, null, "versao"));
            }
            finally
            {
                // The finally block stops this extra server even when the assertion fails.
                outro.Ativar = false;
            }
        }

        [Fact]
        public void ComandoDesconhecidoRespondeErro()
        {
            var resposta = servidor.Enviar(null, "naoexiste");

            // Unknown commands get the same Metodo:<command> Erro: prefix as service failures.
            Assert.Equal(("Erro", "Metodo:naoexiste Erro:Comando não existe"), resposta);
        }

        [Fact]
        public void TipoDesconhecidoRespondeErro()
        {
            var resposta = servidor.Enviar("nfe9", "versao");

            // A valid command under an unknown type is still refused, and this message has no
            // Metodo prefix.
            Assert.Equal(("Erro", "Ocorreu um erro: Tipo Inválido!"), resposta);
        }
    }
}
