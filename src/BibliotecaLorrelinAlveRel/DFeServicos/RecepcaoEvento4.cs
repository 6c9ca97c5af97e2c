// Cliente do serviço NFeRecepcaoEvento4 da NF-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento4
{
    /// <summary>
    /// This proxy declares no header field, so the request holds only the body node.
    /// </summary>
    [WebServiceBinding(Name = "NFeRecepcaoEvento4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")]
    public class NFeRecepcaoEvento4 : SoapHttpClientProtocol
    {
        public NFeRecepcaoEvento4()
        {
            // SOAP 1.2 is selected to match the binding, and the action then goes in the
            // Content-Type.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://www.nfe.fazenda.gov.br/NFeRecepcaoEvento4/NFeRecepcaoEvento4.asmx";
        }

        /// <summary>
        /// The response element here is nfeResultMsg, not a name built from the operation. Renaming
        /// it to the usual …Result pattern would stop the response being matched.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4/nfeRecepcaoEventoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")]
        public XmlNode nfeRecepcaoEventoNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")] XmlNode nfeDadosMsg)
        {
            // The node goes directly under the SOAP body, and the deserialized nfeResultMsg comes
            // back at results[0].
            object[] results = Invoke("nfeRecepcaoEventoNF", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
