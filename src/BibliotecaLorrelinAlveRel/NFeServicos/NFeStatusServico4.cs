// Cliente do serviço NFeStatusServico4 da NF-e e NFC-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NFeStatusServico4
{
    [WebServiceBinding(Name = "NFeStatusServico4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeStatusServico4")]
    public class NFeStatusServico4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.2 with a replaceable default Url. No SOAP header is declared.
        /// </summary>
        public NFeStatusServico4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/NFeStatusServico4.asmx";
        }

        /// <summary>
        /// nfeDadosMsg carries the caller's node as the body's only child, and nfeResultMsg
        /// supplies the reply.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeStatusServico4/nfeStatusServicoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeStatusServico4")]
        public XmlNode nfeStatusServicoNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeStatusServico4")] XmlNode nfeDadosMsg)
        {
            // SOAP faults and transport errors surface as exceptions from Invoke, not as a null
            // result.
            object[] results = Invoke("nfeStatusServicoNF", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
