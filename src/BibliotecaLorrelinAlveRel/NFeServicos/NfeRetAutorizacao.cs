// Cliente do serviço NfeRetAutorizacao da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NfeRetAutorizacao
{
    /// <summary>
    /// This binding serves a single operation, nfeRetAutorizacaoLote, and uses the same namespace
    /// for the body, the result and the header.
    /// </summary>
    [WebServiceBinding(Name = "NfeRetAutorizacaoSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao")]
    public class NfeRetAutorizacao : SoapHttpClientProtocol
    {
        /// <summary>
        /// NFe3ServicoFisco builds a new header object for each call and stores it here; since the
        /// header is InOut, the framework may replace the object from the reply.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeRetAutorizacao()
        {
            // Without this line the request would go out as SOAP 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            // This is the fallback endpoint, used when the caller passes an empty pURL.
            Url = "https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx";
        }

        /// <summary>
        /// The SOAP action names nfeRetAutorizacaoLote; Bare style writes the node as nfeDadosMsg
        /// with no method wrapper.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao/nfeRetAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeRetAutorizacaoLoteResult", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao")]
        public XmlNode nfeRetAutorizacaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao")] XmlNode nfeDadosMsg)
        {
            // Invoke blocks until the reply arrives; results[0] holds the
            // nfeRetAutorizacaoLoteResult element.
            object[] results = Invoke("nfeRetAutorizacaoLote", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// This namespace differs from the other services' header classes, so the type cannot be shared
    /// between proxies.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeRetAutorizacao", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Both fields are copied from NFe3ServicoFisco's CUF and VersaoDados just before the call.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
