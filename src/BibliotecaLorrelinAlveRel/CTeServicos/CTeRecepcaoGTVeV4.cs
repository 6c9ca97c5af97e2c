// Cliente do serviço CTeRecepcaoGTVeV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoGTVeV4
{
    /// <summary>
    /// This proxy has no header field, so anything the service requires travels in the single
    /// string parameter.
    /// </summary>
    [WebServiceBinding(Name = "CTeRecepcaoGTVeV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoGTVeV4")]
    public class CTeRecepcaoGTVeV4 : SoapHttpClientProtocol
    {
        public CTeRecepcaoGTVeV4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoGTVeV4.asmx";
        }

        /// <summary>
        /// The parameter is a string, not an XmlNode. The serializer writes it as text content, so
        /// any markup characters in it are escaped, not sent as child elements.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoGTVeV4/cteRecepcaoGTVe", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoGTVeResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoGTVeV4")]
        public XmlNode cteRecepcaoGTVe([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoGTVeV4")] string cteDadosMsg)
        {
            // Invoke posts to Url and deserializes the cteRecepcaoGTVeResult element. A SOAP fault
            // raises SoapException instead of returning.
            object[] results = Invoke("cteRecepcaoGTVe", new object[] { cteDadosMsg });
            // Only the return value is in results here, always at index 0.
            return (XmlNode)results[0];
        }
    }
}
