/*
 * Drives one command from each family of fiscal service types through the shared server. Each test
 * checks that what the web service process received, as reflected in the reply, contains the
 * message's marker and the expected operation, header fields or named parameters. Parameters come
 * from a fixed base set plus a pipe-separated name=value string, so every InlineData row fits on
 * one line. Failure cases expect Tipo Erro with text that starts with the command name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;

namespace BibliotecaLorrelinAlveRel.Tests
{
    /// <summary>
    /// Each family of fiscal services through the server to the stand-in, whose reply carries what
    /// it received: the operation, the header (cUF, versaoDados), the parameters and the message.
    /// </summary>
    [Collection("Servidor")]
    public class ServicosFiscoTests
    {
        /// <summary>
        /// The marker holds accented and non-ASCII characters. Finding it intact in the decoded
        /// reply also shows the text survived UTF-8 framing and any escaping on the way out and
        /// back.
        /// </summary>
        private const string Marca = "Ação nº 1";
        /// <summary>
        /// This is the default body for every service row, whatever the family. Assertions look
        /// only for the marker and the envelope fields, not at the body's schema.
        /// </summary>
        private const string Nota = "<consSitNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\"><xObs>" + Marca + "</xObs></consSitNFe>";
        /// <summary>
        /// A GerarNfseEnvio message is used by both nfseabrasf tests: once with the matching gerar
        /// command, and once with a cancelar command that must refuse it.
        /// </summary>
        private const string Abrasf = "<GerarNfseEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Rps><Discriminacao>" + Marca + "</Discriminacao></Rps></GerarNfseEnvio>";

        private readonly ServidorFixture servidor;

        public ServicosFiscoTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Base pairs come first and parsed pairs after, so a row can add nfe_uf=PIRATININGA while
        /// nfe_uf=SP is still in the list, and both are sent in that order. Each item is split at
        /// its first '=', so "cuf=41|versaodados=3.10" gives (cuf, 41) and (versaodados, 3.10), and
        /// a value may itself contain '='. Empty items from an empty string are dropped. Every
        /// remaining item must contain '=', or Substring gets a negative length.
        /// </summary>
        private (string Tipo, string Texto) Enviar(string tipo, string comando, string parametros, string xml = Nota)
        {
            var lista = new List<(string, string)> { ("athumbprint", servidor.Thumbprint), ("ambiente", "2"), ("ambientect", "2"), ("nfe_uf", "SP"), ("axml", xml) };
            lista.AddRange(parametros.Split('|').Where(p => p != "").Select(p => (p.Substring(0, p.IndexOf('=')), p.Substring(p.IndexOf('=') + 1))));
            return servidor.Enviar(tipo, comando, lista.ToArray());
        }

        /// <summary>
        /// esperado is split on '|', and each piece must appear in the decoded reply. A piece such
        /// as nome="usuario"&gt;u1&lt; matches a parameter element by its nome attribute and exact
        /// value; the trailing '&lt;' keeps u1 from matching a longer value.
        /// </summary>
        [Theory]
        [InlineData("nfe3", "nfeautorizacao", "cuf=41|versaodados=3.10", "<operacao>nfeAutorizacaoLote</operacao>|<cUF>41</cUF>|<versaoDados>3.10</versaoDados>")]
        [InlineData("nfe4", "nfeconsulta4", "", "<operacao>nfeConsultaNF</operacao>")]
        [InlineData("nfce4", "nfceautorizacao4", "", "<operacao>nfeAutorizacaoLote</operacao>")]
        [InlineData("cte", "cteconsultaprotocolo", "cuf=35|versaodados=3.00", "<operacao>cteConsultaCT</operacao>|<cUF>35</cUF>|<versaoDados>3.00</versaoDados>")]
        [InlineData("cte4", "cterecepcao4", "", "<operacao>cteRecepcao</operacao>")]
        [InlineData("mdfe", "mdfestatusservico", "cuf=43|versaodados=3.00", "<operacao>mdfeStatusServicoMDF</operacao>|<cUF>43</cUF>|<versaoDados>3.00</versaoDados>")]
        [InlineData("dfe", "nferecepcaoeventoan", "cuf=91|versaodados=1.00", "<operacao>nfeRecepcaoEvento</operacao>|<cUF>91</cUF>|<versaoDados>1.00</versaoDados>")]
        [InlineData("esocial", "esocialenviarlote", "", "<operacao>EnviarLoteEventos</operacao>")]
        [InlineData("smarapd", "nfsepdrenvio", "nfsecidade=PEDERNEIRAS|username=u1|senhahash=h1|codmun=3537107", "<operacao>nfdEntrada</operacao>|nome=\"usuario\">u1<|nome=\"senha\">h1<|nome=\"codMunicipio\">3537107<")]
        [InlineData("nfse-bru-abrasf", "bru_abrasf_gerarnfse", "nfsecidade=BAURU", "<operacao>GerarNfse</operacao>|nome=\"nfseCabecMsg\">")]
        public void ServicoRecebeOQueOClienteEnviou(string tipo, string comando, string parametros, string esperado)
        {
            var resposta = Enviar(tipo, comando, parametros);

            Assert.Equal("Informe", resposta.Tipo);
            // Decoding first lets both the marker and the tags match as plain text.
            string recebido = WebUtility.HtmlDecode(resposta.Texto);
            Assert.Contains(Marca, recebido);
            foreach (string trecho in esperado.Split('|'))
                Assert.Contains(trecho, recebido);
        }

        [Fact]
        public void ReinfConsultaLevaOContribuinteEOProtocolo()
        {
            // Parameters sent in lower case must arrive under camel-case names such as
            // tipoInscricaoContribuinte, each with its value unchanged.
            var resposta = Enviar("reinf", "reinfconsultarlote", "tipoinscricaocontribuinte=2|numeroinscricaocontribuinte=12345678901|numeroprotocolofechamento=1.2.3");

            Assert.Equal("Informe", resposta.Tipo);
            string recebido = WebUtility.HtmlDecode(resposta.Texto);
            Assert.Contains("<operacao>ConsultaInformacoesConsolidadas</operacao>", recebido);
            Assert.Contains("nome=\"tipoInscricaoContribuinte\">2<", recebido);
            Assert.Contains("nome=\"numeroInscricaoContribuinte\">12345678901<", recebido);
            Assert.Contains("nome=\"numeroProtocoloFechamento\">1.2.3<", recebido);
        }

        [Fact]
        public void AbrasfLevaAMensagemOUsuarioEASenhaEDevolveAResposta()
        {
            // The username and password must reach the web service as named parameters. The reply
            // must also hold a GerarNfseResposta element besides the received message.
            var resposta = Enviar("nfseabrasf", "abrasf_gerarnfse", "nfe_uf=PIRATININGA|username=usr|password=pwd", Abrasf);

            Assert.Equal("Informe", resposta.Tipo);
            string recebido = WebUtility.HtmlDecode(resposta.Texto);
            Assert.Contains("<GerarNfseResposta", recebido);
            Assert.Contains("<operacao>gerarNfse</operacao>", recebido);
            Assert.Contains("nome=\"username\">usr<", recebido);
            Assert.Contains("nome=\"password\">pwd<", recebido);
            Assert.Contains(Marca, recebido);
        }

        [Fact]
        public void AbrasfComMensagemDeOutroTipoRespondeErro()
        {
            // A gerar message sent to the cancelar command is refused, with the same
            // Metodo:<command> Erro: prefix as the other failures.
            var resposta = Enviar("nfseabrasf", "abrasf_cancelarnfse", "nfe_uf=PIRATININGA", Abrasf);

            Assert.Equal("Erro", resposta.Tipo);
            Assert.StartsWith("Metodo:abrasf_cancelarnfse Erro:", resposta.Texto);
        }

        [Fact]
        public void XmlMalFormadoRespondeErro()
        {
            // The unclosed consStatServ element makes the message malformed. The result is an Erro
            // reply for the command, not an exception in the test.
            var resposta = Enviar("nfe4", "nfestatusservico4", "", "<consStatServ><tpAmb>2</tpAmb>");

            Assert.Equal("Erro", resposta.Tipo);
            Assert.StartsWith("Metodo:nfestatusservico4 Erro:", resposta.Texto);
        }

        [Fact]
        public void SemCertificadoRespondeErro()
        {
            // The fixture is called directly so that athumbprint, which Enviar always adds, is
            // left out.
            var resposta = servidor.Enviar("nfe4", "nfestatusservico4", ("ambiente", "2"), ("nfe_uf", "SP"), ("axml", Nota));

            Assert.Equal("Erro", resposta.Tipo);
            Assert.StartsWith("Metodo:nfestatusservico4 Erro:", resposta.Texto);
        }
    }
}
