/*
 * Drives the running server through the Servidor collection fixture. Each test sends a command
 * with named arguments through Enviar and checks the reply's Tipo and Texto, comparing whole
 * replies to tuples such as ("Erro", text). Together the tests cover loading certificates, listing
 * them, signing and verifying XML and raw data, XSD validation and reloading the environment. All
 * of them use the certificate whose Thumbprint the fixture exposes.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Xunit;

namespace BibliotecaLorrelinAlveRel.Tests
{
    [Collection("Servidor")]
    public class CertificadoTests
    {
        /// <summary>
        /// The Id attribute of infNFe is what the signature references as "#" plus the Id; the
        /// value of nNF is what the tamper test changes.
        /// </summary>
        private const string Nota = "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe35240112345678000195550010000000011000000019\" versao=\"4.00\"><nNF>1</nNF></infNFe></NFe>";

        /// <summary>
        /// The fixture is injected by xUnit and shared with the other classes in the Servidor
        /// collection.
        /// </summary>
        private readonly ServidorFixture servidor;

        public CertificadoTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        [Theory]
        [InlineData("carregarcertificado")]
        [InlineData("carregacertificadobythumbprint")]
        public void CarregaOCertificadoPeloThumbprint(string comando)
        {
            // Both command names must give the same CarregaCertificado/Certificado reply, holding
            // Thumbprint and Subject.
            var resposta = servidor.Enviar(null, comando, ("athumbprint", servidor.Thumbprint));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resposta.Texto);
            Assert.Equal(servidor.Thumbprint, doc.SelectSingleNode("/CarregaCertificado/Certificado/Thumbprint").InnerText);
            Assert.Contains("CN=EMPRESA TESTE LTDA", doc.SelectSingleNode("/CarregaCertificado/Certificado/Subject").InnerText);
        }

        [Fact]
        public void CarregaOCertificadoPeloThumbprintCopiadoComEspacos()
        {
            // Puts a space after every pair of characters except the last, so "AABBCC" becomes "AA
            // BB CC"; the server must still return the thumbprint without spaces.
            string comEspacos = System.Text.RegularExpressions.Regex.Replace(servidor.Thumbprint, "..(?!$)", "$0 ");
            var resposta = servidor.Enviar(null, "carregacertificadobythumbprint", ("athumbprint", comEspacos));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resposta.Texto);
            Assert.Equal(servidor.Thumbprint, doc.SelectSingleNode("/CarregaCertificado/Certificado/Thumbprint").InnerText);
        }

        [Fact]
        public void CarregaOCertificadoPeloSubject()
        {
            // The subject is given as name and number joined by a colon, and the reply's Subject
            // must contain it after CN=.
            var resposta = servidor.Enviar(null, "carregacertificadobysubject", ("asubject", "EMPRESA TESTE LTDA:12345678000195"));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resposta.Texto);
            Assert.Contains("CN=EMPRESA TESTE LTDA:12345678000195", doc.SelectSingleNode("/CarregaCertificado/Certificado/Subject").InnerText);
        }

        [Fact]
        public void ThumbprintDesconhecidoRespondeErro()
        {
            // A thumbprint that is not in the store must produce this exact error pair.
            var resposta = servidor.Enviar(null, "carregacertificadobythumbprint", ("athumbprint", "00112233445566778899AABBCCDDEEFF00112233"));

            Assert.Equal(("Erro", "Problemas ao carregar"), resposta);
        }

        [Fact]
        public void ListarCertificadosTrazOCertificadoDeTeste()
        {
            // The list is checked only for a Thumbprint element holding the test certificate.
            var resposta = servidor.Enviar(null, "listarcertificados");

            Assert.Equal("Informe", resposta.Tipo);
            Assert.Contains("<Thumbprint>" + servidor.Thumbprint + "</Thumbprint>", resposta.Texto);
        }

        [Theory]
        [InlineData("assinarxml", "#NFe35240112345678000195550010000000011000000019", "http://www.w3.org/2000/09/xmldsig#rsa-sha1")]
        [InlineData("assinarxml256", "#NFe35240112345678000195550010000000011000000019", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256")]
        [InlineData("assinarxml256semuri", "", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256")]
        public void AssinaOXmlEAAssinaturaSeVerifica(string comando, string uri, string metodo)
        {
            // Each row gives the command, the expected Reference URI and the expected
            // SignatureMethod; with assinarxml256semuri the URI is empty, while the other two
            // point at "#" plus the infNFe Id.
            var assinado = servidor.Enviar(null, comando, ("athumbprint", servidor.Thumbprint), ("axml", Nota));

            Assert.Equal("Informe", assinado.Tipo);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(assinado.Texto);
            // XPath needs the ds prefix bound to the XML-DSig namespace to find Reference and
            // SignatureMethod.
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            Assert.Equal(uri, doc.SelectSingleNode("//ds:Reference/@URI", ns).Value);
            Assert.Equal(metodo, doc.SelectSingleNode("//ds:SignatureMethod/@Algorithm", ns).Value);

            // A valid signature is answered with Informe and text that starts with the Signature
            // element.
            var verificado = servidor.Enviar(null, "verificaassinatura", ("axml", assinado.Texto));
            Assert.Equal("Informe", verificado.Tipo);
            Assert.StartsWith("<Signature", verificado.Texto);

            // Changing nNF from 1 to 2 after signing breaks the digest, so verification must fail.
            var adulterado = servidor.Enviar(null, "verificaassinatura", ("axml", assinado.Texto.Replace("<nNF>1</nNF>", "<nNF>2</nNF>")));
            Assert.Equal(("Erro", "Erro ao Verificar Assinatura"), adulterado);
        }

        [Fact]
        public void VerificaAssinaturaDeXmlSemAssinaturaRespondeErro()
        {
            // An unsigned document gets the same error as a tampered one.
            Assert.Equal(("Erro", "Erro ao Verificar Assinatura"), servidor.Enviar(null, "verificaassinatura", ("axml", Nota)));
        }

        [Fact]
        public void AssinarDadoDevolveAssinaturaQueAChavePublicaVerifica()
        {
            var resposta = servidor.Enviar(null, "assinardado", ("athumbprint", servidor.Thumbprint), ("axmlparametro", "dado a assinar"));

            Assert.Equal("Informe", resposta.Tipo);
            // Reads the public key of the same certificate from the CurrentUser My store.
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2 cert = store.Certificates.Find(X509FindType.FindByThumbprint, servidor.Thumbprint, false)[0];
            RSA chave = (RSA)cert.PublicKey.Key;
            // The reply is a Base64 PKCS#1 signature of the ASCII bytes, made with SHA-1.
            Assert.True(chave.VerifyData(Encoding.ASCII.GetBytes("dado a assinar"), System.Convert.FromBase64String(resposta.Texto), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void ValidarXmlAceitaODocumentoValidoENomeiaOErroDoInvalido()
        {
            // The schema path is relative to the server's working directory; "um" is not a valid
            // value for numero, so the second document fails.
            var valido = servidor.Enviar(null, "validarxml", ("axsd", "dados/teste.xsd"), ("axml", "<nota xmlns=\"http://teste.alverel/nota\"><numero>1</numero></nota>"));
            var invalido = servidor.Enviar(null, "validarxml", ("axsd", "dados/teste.xsd"), ("axml", "<nota xmlns=\"http://teste.alverel/nota\"><numero>um</numero></nota>"));

            Assert.Equal(("Informe", "XML Validado com Sucesso"), valido);
            Assert.Equal("Erro", invalido.Tipo);
            // The error text starts with a fixed prefix and must mention the element that failed.
            Assert.StartsWith("Erro ao Validar:Erro ", invalido.Texto);
            Assert.Contains("numero", invalido.Texto);
        }

        [Fact]
        public void RecarregaAmbiente()
        {
            // The reload command is checked only for its fixed confirmation text.
            Assert.Equal(("Informe", "AMBIENTE RECARREGADO!"), servidor.Enviar(null, "recarregaambiente"));
        }
    }
}
