// Cliente do serviço CteStatusServico do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeStatusServico
{
    [WebServiceBinding(Name = "CteStatusServicoSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico")]
    public class CteStatusServico : SoapHttpClientProtocol
    {
        /// <summary>
        /// This holds the header sent with each cteStatusServicoCT call. As the direction is InOut,
        /// the service's reply header replaces it, so the instance carries that value into later
        /// calls.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteStatusServico()
        {
            // This switches the envelope to SOAP 1.2, which the binding requires. The default
            // would be SOAP 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteStatusServico.asmx";
        }

        /// <summary>
        /// The string in SoapHeader must be the exact field name. The result element name
        /// cteStatusServicoCTResult is what the response body must contain.
        /// </summary>
        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico/cteStatusServicoCT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteStatusServicoCTResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico")]
        public XmlNode cteStatusServicoCT([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico")] XmlNode cteDadosMsg)
        {
            // The only argument goes straight under the SOAP body as cteDadosMsg because of Bare
            // style.
            object[] results = Invoke("cteStatusServicoCT", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// This serializes as cteCabecMsg in this service's namespace. Other services declare their own
    /// copy, because the namespace must match each one.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteStatusServico", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        /// <summary>
        /// Both header fields are plain strings. Null ones are left out of the XML, and the
        /// serializer does not check their content.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
