// Cliente do serviço CteRetRecepcao do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRetRecepcao
{
    [WebServiceBinding(Name = "CteRetRecepcaoSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao")]
    public class CteRetRecepcao : SoapHttpClientProtocol
    {
        /// <summary>
        /// Set this field before calling cteRetRecepcao, since the proxy reads the header from it
        /// at call time. Because the header is InOut, a header in the response overwrites it.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteRetRecepcao()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            // Each new instance starts at this endpoint. Changing Url later affects only that
            // instance.
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRetRecepcao.asmx";
        }

        /// <summary>
        /// The header, action and result element name together must match the service contract. The
        /// response is matched on cteRetRecepcaoResult in this namespace.
        /// </summary>
        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao/cteRetRecepcao", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRetRecepcaoResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao")]
        public XmlNode cteRetRecepcao([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao")] XmlNode cteDadosMsg)
        {
            // Invoke blocks until the response arrives, and a SOAP fault is thrown as a
            // SoapException.
            object[] results = Invoke("cteRetRecepcao", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// The header element takes its namespace from XmlRoot, and its fields follow in declaration
    /// order: cUF, then versaoDados.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRetRecepcao", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        /// <summary>
        /// A null value is omitted from the serialized header rather than sent empty.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
