// Cliente do serviço NfeAutorizacao da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NfeAutorizacao
{
    [WebServiceBinding(Name = "NfeAutorizacaoSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao")]
    public class NfeAutorizacao : SoapHttpClientProtocol
    {
        /// <summary>
        /// Must be set before calling nfeAutorizacaoLote, since it becomes the nfeCabecMsg header.
        /// InOut lets a header in the response replace its values.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        /// <summary>
        /// Uses SOAP 1.2, so the action rides in Content-Type. Url holds the default endpoint until
        /// reassigned.
        /// </summary>
        public NfeAutorizacao()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
        }

        /// <summary>
        /// Unlike NFeAutorizacao4, this call sends a header, and its reply element is
        /// nfeAutorizacaoLoteResult rather than nfeResultMsg.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao/nfeAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeAutorizacaoLoteResult", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao")]
        public XmlNode nfeAutorizacaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao")] XmlNode nfeDadosMsg)
        {
            // Passes the single node by position, and the name must match the method name.
            object[] results = Invoke("nfeAutorizacaoLote", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Header type tied to the NfeAutorizacao namespace. Each public field is written as a child
    /// element of the same name.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeAutorizacao", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
