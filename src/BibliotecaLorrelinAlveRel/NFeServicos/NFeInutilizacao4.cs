// Cliente do serviço NFeInutilizacao4 da NF-e e NFC-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NFeInutilizacao4
{
    [WebServiceBinding(Name = "NFeInutilizacao4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
    public class NFeInutilizacao4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.2 with a default endpoint that callers may overwrite. No header member
        /// exists.
        /// </summary>
        public NFeInutilizacao4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/NFeInutilizacao4.asmx";
        }

        /// <summary>
        /// Bare style places nfeDadosMsg, holding the caller's node, as the body's child. The
        /// result is read from nfeResultMsg.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4/nfeInutilizacaoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
        public XmlNode nfeInutilizacaoNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")] XmlNode nfeDadosMsg)
        {
            // The array has one element because the method takes one parameter.
            object[] results = Invoke("nfeInutilizacaoNF", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
