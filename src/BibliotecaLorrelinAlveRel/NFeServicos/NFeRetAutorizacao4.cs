// Cliente do serviço NFeRetAutorizacao4 da NF-e e NFC-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NFeRetAutorizacao4
{
    [WebServiceBinding(Name = "NFeRetAutorizacao4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRetAutorizacao4")]
    public class NFeRetAutorizacao4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.2 and sets Url to the default endpoint. This client sends no header.
        /// </summary>
        public NFeRetAutorizacao4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/NFeRetAutorizacao4.asmx";
        }

        /// <summary>
        /// The caller's node travels inside nfeDadosMsg. The action URI selects
        /// nfeRetAutorizacaoLote, and the answer is read from nfeResultMsg.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeRetAutorizacao4/nfeRetAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRetAutorizacao4")]
        public XmlNode nfeRetAutorizacaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRetAutorizacao4")] XmlNode nfeDadosMsg)
        {
            // Invoke matches this string to the method's metadata, so a rename must update both.
            object[] results = Invoke("nfeRetAutorizacaoLote", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
