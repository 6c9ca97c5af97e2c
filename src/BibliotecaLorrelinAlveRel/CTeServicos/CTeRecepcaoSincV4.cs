// Cliente do serviço CTeRecepcaoSincV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoSincV4
{
    /// <summary>
    /// The body is the only payload here, and the proxy keeps no header state between calls.
    /// </summary>
    [WebServiceBinding(Name = "CTeRecepcaoSincV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoSincV4")]
    public class CTeRecepcaoSincV4 : SoapHttpClientProtocol
    {
        public CTeRecepcaoSincV4()
        {
            // This sets the SOAP 1.2 envelope to match the Soap12 binding. The action URI travels
            // in the Content-Type.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoSincV4.asmx";
        }

        /// <summary>
        /// The string parameter is serialized as text content, so angle brackets in it are escaped.
        /// Callers must format it as the service expects.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoSincV4/cteRecepcao", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoSincV4")]
        public XmlNode cteRecepcao([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeRecepcaoSincV4")] string cteDadosMsg)
        {
            // The single result is read from the cteRecepcaoResult element and returned first in
            // the array.
            object[] results = Invoke("cteRecepcao", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
