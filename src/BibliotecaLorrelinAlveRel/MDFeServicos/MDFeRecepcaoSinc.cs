// Cliente do serviço MDFeRecepcaoSinc do MDF-e (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.MDFeServicos.MDFeRecepcaoSinc
{
    [WebServiceBinding(Name = "MDFeRecepcaoSincSoap12", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoSinc")]
    public class MDFeRecepcaoSinc : SoapHttpClientProtocol
    {
        /// <summary>
        /// No header field exists, so the single string argument is the whole request payload.
        /// </summary>
        public MDFeRecepcaoSinc()
        {
            // This selects the SOAP 1.2 envelope to match the Soap12 binding.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoSinc/MDFeRecepcaoSinc.asmx";
        }

        /// <summary>
        /// The parameter is a string, so the serializer writes it as escaped text content. XML
        /// markup passed in arrives as characters, not child elements.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoSinc/mdfeRecepcao", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("mdfeRecepcaoResult", Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoSinc")]
        public XmlNode mdfeRecepcao([XmlElement(Namespace = "http://www.portalfiscal.inf.br/mdfe/wsdl/MDFeRecepcaoSinc")] string mdfeDadosMsg)
        {
            // Invoke posts to Url and returns the mdfeRecepcaoResult element first in the array. A
            // SOAP fault throws SoapException instead.
            object[] results = Invoke("mdfeRecepcao", new object[] { mdfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
