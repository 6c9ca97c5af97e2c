// Cliente do serviço CadConsultaCadastro2 da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.CadConsultaCadastro2
{
    [WebServiceBinding(Name = "CadConsultaCadastro2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2")]
    public class CadConsultaCadastro2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Set this before calling consultaCadastro2, because it is sent as the nfeCabecMsg SOAP
        /// header. InOut writes any header returned in the response back into this field.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        /// <summary>
        /// Switches to SOAP 1.2, so the action goes in the Content-Type header. Url holds the
        /// default endpoint until a caller changes it.
        /// </summary>
        public CadConsultaCadastro2()
        {
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx";
        }

        /// <summary>
        /// Bare style puts nfeDadosMsg, wrapping the caller's node, straight into the body.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2/consultaCadastro2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("consultaCadastro2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2")]
        public XmlNode consultaCadastro2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2")] XmlNode nfeDadosMsg)
        {
            // The string must match the method name for Invoke's metadata lookup.
            object[] results = Invoke("consultaCadastro2", new object[] { nfeDadosMsg });
            // The result is read from consultaCadastro2Result. A SOAP fault throws from Invoke
            // instead.
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Header type bound to the CadConsultaCadastro2 namespace. It is distinct from the nfeCabecMsg
    /// in NfeAutorizacao.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/CadConsultaCadastro2", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
