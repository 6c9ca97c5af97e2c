// Cliente do serviço RecepcaoEvento da NF-e (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento
{
    [WebServiceBinding(Name = "RecepcaoEventoSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    public class RecepcaoEvento : SoapHttpClientProtocol
    {
        /// <summary>
        /// The proxy reads this field as the request header on each nfeRecepcaoEvento call. Because
        /// the header is InOut, a header in the response is written back here.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public RecepcaoEvento()
        {
            // This sets the SOAP 1.2 envelope, because the binding is the Soap12 one and the
            // client default is SOAP 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://www.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx";
        }

        /// <summary>
        /// The SoapHeader string must match the field name exactly. The action URI and the
        /// nfeRecepcaoEventoResult element name must match the service contract.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento/nfeRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
        public XmlNode nfeRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")] XmlNode nfeDadosMsg)
        {
            // With Bare style, nfeDadosMsg goes directly under the SOAP body in the RecepcaoEvento
            // namespace.
            object[] results = Invoke("nfeRecepcaoEvento", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// The header serializes as nfeCabecMsg in this namespace, with cUF and then versaoDados as
    /// child elements.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// A null cUF or versaoDados is omitted from the header, not sent as an empty element.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
