// Cliente do serviço NfeInutilizacao2 da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NfeInutilizacao2
{
    /// <summary>
    /// The binding namespace qualifies the nfeDadosMsg parameter, the result element and the
    /// nfeCabecMsg header alike, so all three agree with one another.
    /// </summary>
    [WebServiceBinding(Name = "NfeInutilizacao2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
    public class NfeInutilizacao2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// The caller must assign this field before calling, or no header is sent; because it is
        /// InOut, the reply's header can overwrite it after the call.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeInutilizacao2()
        {
            // Switches the envelope and content type from the SOAP 1.1 default to SOAP 1.2.
            SoapVersion = SoapProtocolVersion.Soap12;
            // This is only the default address; NFe3ServicoFisco replaces it whenever it receives
            // a non-empty pURL.
            Url = "https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx";
        }

        /// <summary>
        /// The header attribute ties the nfeCabecMsgValue field to this call; with Bare style the
        /// XmlNode becomes the nfeDadosMsg body element itself.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2/nfeInutilizacaoNF2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeInutilizacaoNF2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
        public XmlNode nfeInutilizacaoNF2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")] XmlNode nfeDadosMsg)
        {
            // The reply's nfeInutilizacaoNF2Result element comes back as the only part, at
            // results[0].
            object[] results = Invoke("nfeInutilizacaoNF2", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Filled from NFe3ServicoFisco.CUF at each call; XmlSerializer leaves a null string out of
        /// the header.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
