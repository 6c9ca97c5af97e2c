// Cliente do serviço CteConsulta do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeConsulta
{
    /// <summary>
    /// Each call puts cteDadosMsg in the SOAP body and adds the header held in cteCabecMsgValue.
    /// The header class below uses the same namespace URI as this binding.
    /// </summary>
    [WebServiceBinding(Name = "CteConsultaSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta")]
    public class CteConsulta : SoapHttpClientProtocol
    {
        /// <summary>
        /// The proxy reads this field when cteConsultaCT runs, so set it before the call. Because
        /// the header is InOut, a header sent back by the service is written into this field. The
        /// field name must match the string in the SoapHeader attribute.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteConsulta()
        {
            // Without this line the proxy uses SOAP 1.1. The action would then go in a SOAPAction
            // HTTP header rather than in the application/soap+xml content type.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteConsulta.asmx";
        }

        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta/cteConsultaCT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteConsultaCTResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta")]
        public XmlNode cteConsultaCT([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta")] XmlNode cteDadosMsg)
        {
            // Invoke looks up the method metadata by this name, so it must equal the C# method
            // name. A SOAP fault comes back as a SoapException, not as a return value.
            object[] results = Invoke("cteConsultaCT", new object[] { cteDadosMsg });
            // The return value is always first in results, ahead of any out parameters, and this
            // operation has none.
            return (XmlNode)results[0];
        }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteConsulta", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
