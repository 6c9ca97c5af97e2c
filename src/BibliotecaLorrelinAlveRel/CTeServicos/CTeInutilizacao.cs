// Cliente do serviço CteInutilizacao do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeInutilizacao
{
    [WebServiceBinding(Name = "CteInutilizacaoSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao")]
    public class CteInutilizacao : SoapHttpClientProtocol
    {
        /// <summary>
        /// The proxy copies this object into the request header on each cteInutilizacaoCT call, and
        /// a header in the response replaces it. A caller that reuses the instance may therefore
        /// send back whatever the last response left here.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteInutilizacao()
        {
            // SOAP 1.2 is needed because the binding is the Soap12 one. The default SOAP 1.1
            // envelope would use a different namespace and content type.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteInutilizacao.asmx";
        }

        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao/cteInutilizacaoCT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteInutilizacaoCTResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao")]
        public XmlNode cteInutilizacaoCT([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao")] XmlNode cteDadosMsg)
        {
            // The single argument is serialized per the attributes above. Changing the parameter's
            // XmlElement namespace changes the body element the service receives.
            object[] results = Invoke("cteInutilizacaoCT", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// This serializes as a cteCabecMsg element in this service's namespace. Each service namespace
    /// keeps its own header class, so a header object from one proxy cannot be assigned to another.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteInutilizacao", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        /// <summary>
        /// A null string is left out of the header entirely rather than written as an empty
        /// element.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
