// Cliente do serviço CTeRecepcaoEventoV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoEventoV4
{
    /// <summary>
    /// The request carries no SOAP header, so all data rides in the body node.
    /// </summary>
    [WebServiceBinding(Name = "CTeRecepcaoEventoV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoEventoV4")]
    public class CTeRecepcaoEventoV4 : SoapHttpClientProtocol
    {
        public CTeRecepcaoEventoV4()
        {
            // This sets a SOAP 1.2 envelope to match the Soap12 binding. The default would be SOAP
            // 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoEventoV4.asmx";
        }

        /// <summary>
        /// The response is read from the cteRecepcaoEventoResult element in the V4 namespace. The
        /// action URI differs from the unsuffixed service's only by namespace.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoEventoV4/cteRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoEventoV4")]
        public XmlNode cteRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoEventoV4")] XmlNode cteDadosMsg)
        {
            // With Bare style, cteDadosMsg sits directly under the SOAP body, and Invoke returns
            // the deserialized result first in the array.
            object[] results = Invoke("cteRecepcaoEvento", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
