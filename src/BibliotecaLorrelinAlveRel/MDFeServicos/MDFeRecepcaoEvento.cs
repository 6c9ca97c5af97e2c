// Cliente do serviço MDFeRecepcaoEvento do MDF-e (SOAP 1.2, cabeçalho mdfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeRecepcaoEvento
{
    [WebServiceBinding(Name = "MDFeRecepcaoEventoSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento")]
    public class MDFeRecepcaoEvento : SoapHttpClientProtocol
    {
        /// <summary>
        /// The header is taken from this field on each mdfeRecepcaoEvento call. Because it is
        /// InOut, a header in the response is written back into it.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeRecepcaoEvento()
        {
            // SOAP 1.2 is set explicitly because the proxy defaults to SOAP 1.1, and the binding
            // named above is the Soap12 one.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoEvento/MDFeRecepcaoEvento.asmx";
        }

        /// <summary>
        /// The string mdfeCabecMsgValue must match the field name exactly. The response must
        /// contain mdfeRecepcaoEventoResult in this namespace to be read.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento/mdfeRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento")]
        public XmlNode mdfeRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento")] XmlNode mdfeDadosMsg)
        {
            // Bare style puts mdfeDadosMsg directly under the SOAP body. The deserialized result
            // is always at index 0 of the returned array.
            object[] results = Invoke("mdfeRecepcaoEvento", new object[] { mdfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// This serializes as mdfeCabecMsg in the MDFeRecepcaoEvento namespace, so it cannot be shared
    /// with the other MDF-e proxies' header types.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoEvento", IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// cUF and versaoDados are written as child elements in this order, and a null value is
        /// omitted.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
