// Cliente do serviço CTeConsultaV4 do CT-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeConsultaV4
{
    /// <summary>
    /// No SOAP header is declared here, so everything the service needs must be inside the
    /// cteDadosMsg node.
    /// </summary>
    [WebServiceBinding(Name = "CTeConsultaV4Soap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeConsultaV4")]
    public class CTeConsultaV4 : SoapHttpClientProtocol
    {
        public CTeConsultaV4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            // Url is an ordinary instance property, so a caller can point a single instance at
            // another endpoint after construction.
            Url = "https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeConsultaV4.asmx";
        }

        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeConsultaV4/cteConsultaCT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteConsultaCTResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeConsultaV4")]
        public XmlNode cteConsultaCT([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeConsultaV4")] XmlNode cteDadosMsg)
        {
            // With Bare style the node goes directly under the SOAP body, inside an element named
            // cteDadosMsg in the service namespace. No wrapper element named after the operation
            // is added.
            object[] results = Invoke("cteConsultaCT", new object[] { cteDadosMsg });
            // The response element must be named cteConsultaCTResult in this namespace to be read
            // into results[0].
            return (XmlNode)results[0];
        }
    }
}
