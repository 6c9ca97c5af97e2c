// Cliente do serviço NFeConsultaProtocolo4 da NF-e e NFC-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NFeConsultaProtocolo4
{
    [WebServiceBinding(Name = "NFeConsultaProtocolo4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")]
    public class NFeConsultaProtocolo4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.2 with a replaceable default Url. Calls carry no SOAP header.
        /// </summary>
        public NFeConsultaProtocolo4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/NFeConsultaProtocolo4.asmx";
        }

        /// <summary>
        /// The caller's query node is wrapped in nfeDadosMsg. The action URI ends in nfeConsultaNF,
        /// and the reply comes from nfeResultMsg.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4/nfeConsultaNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")]
        public XmlNode nfeConsultaNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")] XmlNode nfeDadosMsg)
        {
            // The name given to Invoke must equal this method's name, or the lookup of its SOAP
            // metadata fails.
            object[] results = Invoke("nfeConsultaNF", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
