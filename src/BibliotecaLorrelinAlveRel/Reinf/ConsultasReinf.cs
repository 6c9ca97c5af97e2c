// Cliente do serviço SOAP de consultas da EFD-Reinf (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Reinf.ConsultasReinf
{
    /// <summary>
    /// Request and response elements are all qualified with this binding's namespace.
    /// </summary>
    [WebServiceBinding(Name = "ConsultasReinf", Namespace = "http://sped.fazenda.gov.br/")]
    public class ConsultasReinf : SoapHttpClientProtocol
    {
        public ConsultasReinf()
        {
            // Url is public, so this default endpoint can be replaced on each instance.
            Url = "https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/ConsultasReinf.svc";
        }

        /// <summary>
        /// Wrapped style places the three arguments, in parameter order, as child elements of a
        /// ConsultaInformacoesConsolidadas element, and unwraps the reply from its response
        /// element.
        /// </summary>
        [SoapDocumentMethod("http://sped.fazenda.gov.br/ConsultasReinf/ConsultaInformacoesConsolidadas", RequestNamespace = "http://sped.fazenda.gov.br/", ResponseNamespace = "http://sped.fazenda.gov.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode ConsultaInformacoesConsolidadas(byte tipoInscricaoContribuinte, string numeroInscricaoContribuinte, string numeroProtocoloFechamento)
        {
            // The byte is serialized as a plain XML number (1 becomes "1"); results[0] holds the
            // reply's first part.
            object[] results = Invoke("ConsultaInformacoesConsolidadas", new object[] { tipoInscricaoContribuinte, numeroInscricaoContribuinte, numeroProtocoloFechamento });
            return (XmlNode)results[0];
        }
    }
}
