// Cliente do serviço MDFeRetRecepcao do MDF-e (SOAP 1.2, cabeçalho mdfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeRetRecepcao
{
    [WebServiceBinding(Name = "MDFeRetRecepcaoSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao")]
    public class MDFeRetRecepcao : SoapHttpClientProtocol
    {
        /// <summary>
        /// This header goes with each mdfeRetRecepcao call, so set cUF and versaoDados before
        /// calling. Because the header is InOut, a header in the response is written back into this
        /// field, and its values after a call may differ from the ones that were set.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        /// <summary>
        /// Sets the client to use SOAP 1.2 and a default endpoint. Under SOAP 1.2 the action below
        /// travels in the Content-Type action parameter, not in a SOAPAction header. Assign Url
        /// after construction to target another endpoint.
        /// </summary>
        public MDFeRetRecepcao()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeRetRecepcao/MDFeRetRecepcao.asmx";
        }

        /// <summary>
        /// Bare style puts the mdfeDadosMsg element directly in the body, with the caller's node
        /// inside it. No wrapper element is named after the method.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao/mdfeRetRecepcao", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRetRecepcaoResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao")]
        public XmlNode mdfeRetRecepcao([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao")] XmlNode mdfeDadosMsg)
        {
            // Invoke finds this method's SOAP metadata by this string, so it must match the method
            // name. The array maps to the parameters by position.
            object[] results = Invoke("mdfeRetRecepcao", new object[] { mdfeDadosMsg });
            // results[0] is the deserialized mdfeRetRecepcaoResult element. Invoke throws
            // SoapException on a SOAP fault, so a fault never reaches this cast.
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Serialized as the mdfeCabecMsg header element in this service's namespace. Each public field
    /// becomes a child element with the field's name.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRetRecepcao", IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
