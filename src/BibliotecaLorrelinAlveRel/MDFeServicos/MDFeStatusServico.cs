// Cliente do serviço MDFeStatusServico do MDF-e (SOAP 1.2, cabeçalho mdfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeStatusServico
{
    [WebServiceBinding(Name = "MDFeStatusServicoSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico")]
    public class MDFeStatusServico : SoapHttpClientProtocol
    {
        /// <summary>
        /// The header must be filled before mdfeStatusServicoMDF runs. It is a different type from
        /// the header of the same name in MDFeRetRecepcao, because the two live in separate
        /// namespaces with separate XML namespaces, so an instance cannot be shared between the
        /// clients. InOut lets a header in the response overwrite it.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        /// <summary>
        /// Switches to SOAP 1.2 and sets the default endpoint. Callers can replace Url before any
        /// call.
        /// </summary>
        public MDFeStatusServico()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeStatusServico/MDFeStatusServico.asmx";
        }

        /// <summary>
        /// Bare style sends mdfeDadosMsg as the body's only child and wraps the caller's node. The
        /// action URI is what the server dispatches on.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico/mdfeStatusServicoMDF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeStatusServicoMDFResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico")]
        public XmlNode mdfeStatusServicoMDF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico")] XmlNode mdfeDadosMsg)
        {
            // The name passed to Invoke must stay equal to the method name, or the lookup of its
            // SOAP metadata fails.
            object[] results = Invoke("mdfeStatusServicoMDF", new object[] { mdfeDadosMsg });
            // This is the element read from mdfeStatusServicoMDFResult. SOAP faults surface as
            // exceptions from Invoke instead.
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Puts cUF and versaoDados, as child elements, under a header root in the MDFeStatusServico
    /// namespace.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeStatusServico", IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
