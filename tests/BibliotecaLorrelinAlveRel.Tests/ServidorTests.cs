using System;
using System.IO;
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
            using (StreamReader leitor = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("executou o comando versao", leitor.ReadToEnd());
        }

        [Fact]
        public void ComandoDesconhecidoRespondeErro()
        {
            var resposta = servidor.Enviar(null, "naoexiste");

            Assert.Equal(("Erro", "Metodo:naoexiste Erro:Comando não existe"), resposta);
        }

        [Fact]
        public void TipoDesconhecidoRespondeErro()
        {
            var resposta = servidor.Enviar("nfe9", "versao");

            Assert.Equal(("Erro", "Ocorreu um erro: Tipo Inválido!"), resposta);
        }
    }
}
