// Cliente do serviço NfeStatusServico2 da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NfeStatusServico2
{
    /// <summary>
    /// All names this proxy writes, including the header, are qualified with this single binding
    /// namespace.
    /// </summary>
    [WebServiceBinding(Name = "NfeStatusServico2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
    public class NfeStatusServico2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// This header is serialized at each call from whatever object the field holds at that
        /// moment; because it is InOut, it may be overwritten from the reply.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeStatusServico2()
        {
            // Selects SOAP 1.2 instead of the SOAP 1.1 default of SoapHttpClientProtocol.
            SoapVersion = SoapProtocolVersion.Soap12;
            // This is the default endpoint; NFe3ServicoFisco.NFeStatusServico overrides it
            // whenever it receives a non-empty pURL.
            Url = "https://nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx";
        }

        /// <summary>
        /// Bare style sends the XmlNode as the nfeDadosMsg element directly under the body.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2/nfeStatusServicoNF2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeStatusServicoNF2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
        public XmlNode nfeStatusServicoNF2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")] XmlNode nfeDadosMsg)
        {
            // results[0] holds the nfeStatusServicoNF2Result element; the caller turns it into
            // text with OuterXml.
            object[] results = Invoke("nfeStatusServicoNF2", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Each service declares its own copy of nfeCabecMsg, which is why NFe3ServicoFisco names this
    /// class by its full namespace.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Both fields are set from NFe3ServicoFisco at each call; a null value is left out of the
        /// serialized header.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
