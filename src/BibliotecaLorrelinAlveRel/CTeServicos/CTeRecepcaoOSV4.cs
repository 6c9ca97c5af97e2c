// Cliente do serviço CTeRecepcaoOSV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoOSV4
{
    /// <summary>
    /// The request carries no SOAP header, and the body is built from the string argument alone.
    /// </summary>
    [WebServiceBinding(Name = "CTeRecepcaoOSV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoOSV4")]
    public class CTeRecepcaoOSV4 : SoapHttpClientProtocol
    {
        public CTeRecepcaoOSV4()
        {
            // SOAP 1.2 must be set explicitly because the client otherwise defaults to SOAP 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoOSV4.asmx";
        }

        /// <summary>
        /// Because cteDadosMsg is a string, it is written as escaped element text. Passing an XML
        /// document's text therefore sends characters, not nested elements.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoOSV4/cteRecepcaoOS", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoOSResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoOSV4")]
        public XmlNode cteRecepcaoOS([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoOSV4")] string cteDadosMsg)
        {
            // The name cteRecepcaoOS must match the C# method name, because Invoke looks up the
            // method's serialization metadata by it.
            object[] results = Invoke("cteRecepcaoOS", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
