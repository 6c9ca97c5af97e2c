// Cliente do serviço CTeStatusServicoV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeStatusServicoV4
{
    [WebServiceBinding(Name = "CTeStatusServicoV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeStatusServicoV4")]
    public class CTeStatusServicoV4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// SOAP 1.2 must be set here because the proxy otherwise uses SOAP 1.1. The endpoint is
        /// fixed per instance until Url is changed.
        /// </summary>
        public CTeStatusServicoV4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeStatusServicoV4.asmx";
        }

        /// <summary>
        /// There is no SoapHeader attribute, so the request carries only the body node.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeStatusServicoV4/cteStatusServicoCT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteStatusServicoCTResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeStatusServicoV4")]
        public XmlNode cteStatusServicoCT([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeStatusServicoV4")] XmlNode cteDadosMsg)
        {
            // Bare style places cteDadosMsg directly under the body, and the response is read from
            // cteStatusServicoCTResult into results[0].
            object[] results = Invoke("cteStatusServicoCT", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
