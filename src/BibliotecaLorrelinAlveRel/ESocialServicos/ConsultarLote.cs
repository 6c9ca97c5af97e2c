// Cliente do serviço de consulta do processamento de lotes do eSocial (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.ESocialServicos.ConsultarLote
{
    [WebServiceBinding(Name = "WsConsultarLoteEventos", Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0")]
    public class ServicoConsultarLoteEventos : SoapHttpClientProtocol
    {
        /// <summary>
        /// SoapVersion is not set, so this proxy uses the default SOAP 1.1 envelope and sends the
        /// action in a SOAPAction HTTP header. Only the URL is configured.
        /// </summary>
        public ServicoConsultarLoteEventos()
        {
            Url = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
        }

        /// <summary>
        /// Wrapped style puts consulta inside a ConsultarLoteEventos element in RequestNamespace.
        /// The reply is read from ConsultarLoteEventosResponse in ResponseNamespace.
        /// </summary>
        [SoapDocumentMethod("http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0/ServicoConsultarLoteEventos/ConsultarLoteEventos", RequestNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0", ResponseNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlElement ConsultarLoteEventos(XmlElement consulta)
        {
            // The parameter and return value are XmlElement rather than XmlNode, so the caller
            // must pass an element, not a document or other node type.
            object[] results = Invoke("ConsultarLoteEventos", new object[] { consulta });
            // The result is cast to XmlElement, matching the declared return type. A SOAP fault is
            // thrown by Invoke before this line.
            return (XmlElement)results[0];
        }
    }
}
