// Cliente do serviço NfeConsulta2 da NF-e 3.10 (SOAP 1.2, cabeçalho nfeCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFeServicos.NfeConsulta2
{
    /// <summary>
    /// Every XML name this proxy writes (the body parameter, the result and the header) is
    /// qualified with the one service namespace given on this binding.
    /// </summary>
    [WebServiceBinding(Name = "NfeConsulta2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2")]
    public class NfeConsulta2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// The framework reads this field at each call to build the request header; because the
        /// header is InOut, it may be replaced by the header that comes back in the reply.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue;

        public NfeConsulta2()
        {
            // Without this the proxy would send the SOAP 1.1 envelope, which is the default of
            // SoapHttpClientProtocol.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx";
        }

        /// <summary>
        /// Bare style puts nfeDadosMsg straight into the body, with no element named after the
        /// method around it.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2/nfeConsultaNF2", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeConsultaNF2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2")]
        public XmlNode nfeConsultaNF2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2")] XmlNode nfeDadosMsg)
        {
            // Invoke sends the header and body to Url; results[0] holds the nfeConsultaNF2Result
            // element read from the reply.
            object[] results = Invoke("nfeConsultaNF2", new object[] { nfeDadosMsg });
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// Each service namespace has its own header class, because the XML namespace differs between
    /// services.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeConsulta2", IsNullable = false)]
    public class nfeCabecMsg : SoapHeader
    {
        public string cUF;
        public string versaoDados;
    }
}
