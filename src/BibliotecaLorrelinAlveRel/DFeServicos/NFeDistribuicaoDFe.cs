// Cliente do serviço NFeDistribuicaoDFe do Ambiente Nacional (SOAP 1.2).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.DFeServicos.NFeDistribuicaoDFe
{
    [WebServiceBinding(Name = "NFeDistribuicaoDFeSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe")]
    public class NFeDistribuicaoDFe : SoapHttpClientProtocol
    {
        /// <summary>
        /// Each instance starts at this endpoint with a SOAP 1.2 envelope. The client would
        /// otherwise default to SOAP 1.1.
        /// </summary>
        public NFeDistribuicaoDFe()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx";
        }

        /// <summary>
        /// Wrapped style puts nfeDadosMsg inside an nfeDistDFeInteresse element. The result is read
        /// from inside nfeDistDFeInteresseResponse, both in the namespace given here.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe/nfeDistDFeInteresse", RequestNamespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", ResponseNamespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode nfeDistDFeInteresse(XmlNode nfeDadosMsg)
        {
            // Invoke blocks until the reply or a fault arrives, and returns the deserialized
            // result at index 0.
            object[] results = Invoke("nfeDistDFeInteresse", new object[] { nfeDadosMsg });
            // The cast assumes the result element was deserialized as an XmlNode, matching the
            // declared return type.
            return (XmlNode)results[0];
        }
    }
}
