// Cliente do serviço MDFeRecepcao do MDF-e (SOAP 1.2, cabeçalho mdfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeRecepcao
{
    [WebServiceBinding(Name = "MDFeRecepcaoSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao")]
    public class MDFeRecepcao : SoapHttpClientProtocol
    {
        /// <summary>
        /// This header object travels with every mdfeRecepcaoLote request. Because it is InOut, a
        /// reply header replaces it, and a reused instance carries that value forward.
        /// </summary>
        public mdfeCabecMsg mdfeCabecMsgValue;

        public MDFeRecepcao()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            // Each instance starts at this endpoint, and changing Url affects only that instance.
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFerecepcao/MDFeRecepcao.asmx";
        }

        /// <summary>
        /// The action URI, header binding and mdfeRecepcaoLoteResult element name all have to agree
        /// with the service contract for the call to round-trip.
        /// </summary>
        [SoapHeader("mdfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao/mdfeRecepcaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRecepcaoLoteResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao")]
        public XmlNode mdfeRecepcaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao")] XmlNode mdfeDadosMsg)
        {
            // Invoke looks up the operation by this name and blocks until the response or a fault
            // arrives.
            object[] results = Invoke("mdfeRecepcaoLote", new object[] { mdfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// The XmlRoot namespace sets the header element's namespace, and the fields are written in
    /// declaration order: cUF, then versaoDados.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcao", IsNullable = false)]
    public class mdfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// A null field is left out of the header.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
