// Cliente do serviço CteRecepcao do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcao
{
    [WebServiceBinding(Name = "CteRecepcaoSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao")]
    public class CteRecepcao : SoapHttpClientProtocol
    {
        /// <summary>
        /// Set this before calling cteRecepcaoLote, because the header is read from this field at
        /// call time. Since the direction is InOut, the service's response header overwrites it.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteRecepcao()
        {
            // This selects the SOAP 1.2 envelope, and the action URI travels as a parameter of the
            // Content-Type.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcao.asmx";
        }

        /// <summary>
        /// The action URI and the result element name cteRecepcaoLoteResult must both match the
        /// service contract. The response body is matched against that name and namespace.
        /// </summary>
        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao/cteRecepcaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoLoteResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao")]
        public XmlNode cteRecepcaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao")] XmlNode cteDadosMsg)
        {
            // Invoke sends an HTTP POST to Url and blocks until the response or a fault arrives. A
            // fault is thrown as a SoapException.
            object[] results = Invoke("cteRecepcaoLote", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// The fields are written as child elements in declaration order, cUF before versaoDados, under
    /// the namespace from XmlType.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcao", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
