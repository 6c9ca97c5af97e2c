// Cliente do serviço de envio de lotes de eventos do eSocial (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.ESocialServicos.EnviarLote
{
    [WebServiceBinding(Name = "WsEnviarLoteEventos", Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0")]
    public class ServicoEnviarLoteEventos : SoapHttpClientProtocol
    {
        /// <summary>
        /// No SoapVersion is set, so calls go out as SOAP 1.1 with a SOAPAction header, unlike the
        /// SOAP 1.2 clients.
        /// </summary>
        public ServicoEnviarLoteEventos()
        {
            Url = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
        }

        /// <summary>
        /// Wrapped style nests loteEventos inside an EnviarLoteEventos element in RequestNamespace.
        /// The result is read from EnviarLoteEventosResponse.
        /// </summary>
        [SoapDocumentMethod("http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0/ServicoEnviarLoteEventos/EnviarLoteEventos", RequestNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0", ResponseNamespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlElement EnviarLoteEventos(XmlElement loteEventos)
        {
            // The operation name passed to Invoke must equal the C# method name, because the
            // serialization metadata is looked up by it.
            object[] results = Invoke("EnviarLoteEventos", new object[] { loteEventos });
            return (XmlElement)results[0];
        }
    }
}
