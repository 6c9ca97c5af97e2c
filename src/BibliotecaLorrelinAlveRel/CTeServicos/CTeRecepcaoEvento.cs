// Cliente do serviço CteRecepcaoEvento do CT-e 3.00 (SOAP 1.2, cabeçalho cteCabecMsg).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoEvento
{
    [WebServiceBinding(Name = "CteRecepcaoEventoSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento")]
    public class CteRecepcaoEvento : SoapHttpClientProtocol
    {
        /// <summary>
        /// This header object is attached to each cteRecepcaoEvento request. Because the header is
        /// InOut, it can be replaced by the header in the response, so check it after the call when
        /// the returned header matters.
        /// </summary>
        public cteCabecMsg cteCabecMsgValue;

        public CteRecepcaoEvento()
        {
            // Without this line the client would default to SOAP 1.1, while the binding named
            // above is the SOAP 1.2 one.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcaoEvento.asmx";
        }

        /// <summary>
        /// The SoapHeader attribute ties this method to the cteCabecMsgValue field by name.
        /// Renaming the field without updating the string breaks the proxy.
        /// </summary>
        [SoapHeader("cteCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento/cteRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("cteRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento")]
        public XmlNode cteRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento")] XmlNode cteDadosMsg)
        {
            // The operation name passed here must equal the C# method name for Invoke to find its
            // serialization metadata.
            object[] results = Invoke("cteRecepcaoEvento", new object[] { cteDadosMsg });
            // The return value always sits at index 0 of results. This method has no out
            // parameters, so the array holds nothing else.
            return (XmlNode)results[0];
        }
    }

    /// <summary>
    /// IsNullable is false, so the serializer does not write a nil header element for this type.
    /// </summary>
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CteRecepcaoEvento", IsNullable = false)]
    public class cteCabecMsg : SoapHeader
    {
        /// <summary>
        /// A field left null is simply omitted from the header.
        /// </summary>
        public string cUF;
        public string versaoDados;
    }
}
