// Cliente do serviço CadConsultaCadastro4 da NF-e e NFC-e 4.00 (SOAP 1.2, sem cabeçalho).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.CadConsultaCadastro4
{
    [WebServiceBinding(Name = "CadConsultaCadastro4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro4")]
    public class CadConsultaCadastro4 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.2 with a replaceable default Url. This client has no header field, so
        /// nothing beyond the body is sent.
        /// </summary>
        public CadConsultaCadastro4()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/CadConsultaCadastro4.asmx";
        }

        /// <summary>
        /// Bare style makes the wrapped node the body's nfeDadosMsg element. The reply is read from
        /// nfeResultMsg rather than a method-named result element.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro4/consultaCadastro", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro4")]
        public XmlNode consultaCadastro([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro4")] XmlNode nfeDadosMsg)
        {
            // Invoke finds the metadata under consultaCadastro, so the method and this string must
            // stay in step.
            object[] results = Invoke("consultaCadastro", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
