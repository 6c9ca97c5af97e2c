/*
 * Exercises the reinfrest commands of the shared server. Each test sends one command with its
 * parameters over the fixture's framed connection, then checks the decoded reply for the HTTP
 * method and route the server built, or for the error it raised. Every request carries the
 * fixture's certificate thumbprint and ambiente 2 ahead of the test's own parameters, so a test
 * lists only what varies. The Collection attribute puts the class on the same ServidorFixture
 * instance as the other Servidor test classes.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace BibliotecaLorrelinAlveRel.Tests
{
    [Collection("Servidor")]
    public class ReinfRestTests
    {
        private readonly ServidorFixture servidor;

        public ReinfRestTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Concat places the thumbprint and ambiente ahead of the test's pairs, and all of them go
        /// into the frame in that order. The reply text is HTML-decoded so assertions can match
        /// literal tags such as &lt;metodo&gt; and &lt;rota&gt; in it.
        /// </summary>
        private (string Tipo, string Texto) Enviar(string comando, params (string, string)[] parametros)
        {
            var resposta = servidor.Enviar("reinfrest", comando, new[] { ("athumbprint", servidor.Thumbprint), ("ambiente", "2") }.Concat(parametros).ToArray());
            return (resposta.Tipo, WebUtility.HtmlDecode(resposta.Texto));
        }

        [Fact]
        public void EnviarLotePostaOLote()
        {
            var resposta = Enviar("restreinfenviarlote", ("axml", "<Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/envioLoteEventosAssincrono/v1_00_00\"><envioLoteEventos><contribuinte><nrInsc>12345678</nrInsc></contribuinte></envioLoteEventos></Reinf>"));

            Assert.Equal("Informe", resposta.Tipo);
            Assert.Contains("<metodo>POST</metodo><rota>/recepcao/lotes</rota>", resposta.Texto);
            // Removing ns0: prefixes lets the nrInsc check pass whether or not the lote comes back
            // with its elements carrying that namespace prefix.
            Assert.Contains("<nrInsc>12345678</nrInsc>", resposta.Texto.Replace("ns0:", ""));
        }

        [Fact]
        public void ConsultarLoteLevaOProtocoloNaRota()
        {
            var resposta = Enviar("restreinfconsultarlote", ("protocololote", "1.2.202401.0000000000000000001"));

            // The protocol becomes the last route segment unchanged, dots included.
            Assert.Contains("<metodo>GET</metodo><rota>/consulta/lotes/1.2.202401.0000000000000000001</rota>", resposta.Texto);
        }

        [Fact]
        public void UrlBaseInformadaTemPrecedenciaSobreOArquivo()
        {
            // The /outra prefix ahead of /consulta/lotes/9 shows that the urlbase sent with the
            // request was used as the base instead of the address from the file.
            var resposta = Enviar("restreinfconsultarlote", ("protocololote", "9"), ("urlbase", "http://127.0.0.1:" + servidor.PortaStandIn + "/outra"));

            Assert.Contains("<rota>/outra/consulta/lotes/9</rota>", resposta.Texto);
        }

        /// <summary>
        /// Route segments depend on the record type. For R1000 the route stops after the
        /// contribuinte type and number, even though the period and establishment are sent. R2010
        /// adds the period, the establishment type and number, and the prestador CNPJ, in that
        /// order.
        /// </summary>
        [Theory]
        [InlineData("R1000", "", "/consulta/reciboevento/R1000/1/12345678")]
        [InlineData("R2010", "98765432000100", "/consulta/reciboevento/R2010/1/12345678/2024-01/1/12345678000195/98765432000100")]
        public void ConsultarReciboMontaARotaDoEvento(string tipoRegistro, string cnpjPrestador, string rota)
        {
            var resposta = Enviar("restreinfconsultarrecibo", ("tiporegistro", tipoRegistro), ("tipoinscricaocontribuinte", "1"), ("numeroinscricaocontribuinte", "12345678"),
                ("periodoapuracao", "2024-01"), ("tipoinscricaoestabelecimento", "1"), ("numeroinscricaoestabelecimento", "12345678000195"), ("cnpjprestador", cnpjPrestador));

            Assert.Equal("Informe", resposta.Tipo);
            Assert.Contains("<metodo>GET</metodo><rota>" + rota + "</rota>", resposta.Texto);
        }

        [Fact]
        public void R2020LevaAInscricaoDoPrestadorNaRota()
        {
            // R2020 orders its segments differently. After the period come the prestador number,
            // then the tomador type and number, with no establishment segments.
            var resposta = Enviar("restreinfconsultarrecibo", ("tiporegistro", "R2020"), ("tipoinscricaocontribuinte", "1"), ("numeroinscricaocontribuinte", "12345678"),
                ("periodoapuracao", "2024-01"), ("numeroinscricaoprestador", "11222333000144"), ("tipoinscricaotomador", "1"), ("numeroinscricaotomador", "98765432000100"));

            Assert.Contains("<rota>/consulta/reciboevento/R2020/1/12345678/2024-01/11222333000144/1/98765432000100</rota>", resposta.Texto);
        }

        [Fact]
        public void R2010SemCnpjDoPrestadorRespondeErro()
        {
            var resposta = Enviar("restreinfconsultarrecibo", ("tiporegistro", "R2010"), ("tipoinscricaocontribuinte", "1"), ("numeroinscricaocontribuinte", "12345678"),
                ("periodoapuracao", "2024-01"), ("tipoinscricaoestabelecimento", "1"), ("numeroinscricaoestabelecimento", "12345678000195"));

            // R2010 without cnpjprestador is answered with Tipo Erro rather than a route.
            Assert.Equal("Erro", resposta.Tipo);
            Assert.Contains("Falta informar o Cnpj do Prestador!", resposta.Texto);
        }

        [Fact]
        public void TipoDeInscricaoDoContribuinteForaDe1Ou2RespondeErro()
        {
            // A contribuinte type of 3 is rejected even for R1000, whose route otherwise uses only
            // the contribuinte type and number.
            var resposta = Enviar("restreinfconsultarrecibo", ("tiporegistro", "R1000"), ("tipoinscricaocontribuinte", "3"), ("numeroinscricaocontribuinte", "12345678"));

            Assert.Equal("Erro", resposta.Tipo);
            Assert.Contains("Valores permitidos para o tipo de inscrição do contribuinte são 1 ou 2", resposta.Texto);
        }
    }
}
