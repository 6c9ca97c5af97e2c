// Cliente do serviço MDFeConsulta do MDF-e (SOAP 1.2, cabeçalho mdfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeConsulta
{
    [WebServiceBinding(Name = "MDFeConsultaSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta")]
    public class MDFeConsulta : SoapHttpClientProtocol
    {
        /// <summary>
        /// Set this before calling mdfeConsultaMDF, because the proxy reads the header from it at
        /// call time. Because the header is InOut, the response's header overwrites it.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeConsulta()
        {
            // The client would otherwise use SOAP 1.1, while this binding is the SOAP 1.2 one.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeConsulta/MDFeConsulta.asmx";
        }

        /// <summary>
        /// The SoapHeader string must match the field name. The result is matched on the
        /// mdfeConsultaMDFResult element in this namespace.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta/mdfeConsultaMDF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeConsultaMDFResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta")]
        public XmlNode mdfeConsultaMDF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta")] XmlNode mdfeDadosMsg)
        {
            // With Bare style, mdfeDadosMsg sits directly under the SOAP body. A SOAP fault raises
            // SoapException instead of returning.
            object[] results = Invoke("mdfeConsultaMDF", new object[] { mdfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// The header serializes as mdfeCabecMsg in this service's namespace. Each MDF-e service has
    /// its own copy because of that namespace.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeConsulta", IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Null strings in this header are omitted from the XML, not written empty.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
