// Cliente do serviço SOAP de recepção de lotes da EFD-Reinf (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Reinf.RecepcaoLote
{
    /// <summary>
    /// This binding has a single operation, ReceberLoteEventos, qualified with the same namespace
    /// as the consultation service.
    /// </summary>
    [WebServiceBinding(Name = "RecepcaoLoteReinf", Namespace = "http://sped.fazenda.gov.br/")]
    public class RecepcaoLoteReinf : SoapHttpClientProtocol
    {
        public RecepcaoLoteReinf()
        {
            // Url is public, so this default endpoint can be replaced on any instance.
            Url = "https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/RecepcaoLoteReinf.svc";
        }

        /// <summary>
        /// Wrapped style places the loteEventos argument inside a ReceberLoteEventos element in the
        /// request namespace.
        /// </summary>
        [SoapDocumentMethod("http://sped.fazenda.gov.br/RecepcaoLoteReinf/ReceberLoteEventos", RequestNamespace = "http://sped.fazenda.gov.br/", ResponseNamespace = "http://sped.fazenda.gov.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode ReceberLoteEventos(XmlElement loteEventos)
        {
            // results[0] holds the first part unwrapped from the reply.
            object[] results = Invoke("ReceberLoteEventos", new object[] { loteEventos });
            return (XmlNode)results[0];
        }
    }
}
