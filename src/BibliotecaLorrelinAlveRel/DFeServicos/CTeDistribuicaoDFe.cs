// Cliente do serviço CTeDistribuicaoDFe do Ambiente Nacional (SOAP 1.2).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.DFeServicos.CTeDistribuicaoDFe
{
    /// <summary>
    /// The request takes a single XmlNode and uses wrapped style, so the serializer builds an
    /// operation element around it.
    /// </summary>
    [WebServiceBinding(Name = "CTeDistribuicaoDFeSoap12", Namespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe")]
    public class CTeDistribuicaoDFe : SoapHttpClientProtocol
    {
        public CTeDistribuicaoDFe()
        {
            // This selects SOAP 1.2 to match the Soap12 binding, because the client default is
            // SOAP 1.1.
            SoapVersion = SoapProtocolVersion.Soap12;
            Url = "https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx";
        }

        /// <summary>
        /// With Wrapped style, the body holds a cteDistDFeInteresse element in RequestNamespace,
        /// with cteDadosMsg inside it. The response is read from cteDistDFeInteresseResponse in
        /// ResponseNamespace.
        /// </summary>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe/cteDistDFeInteresse", RequestNamespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe", ResponseNamespace = "http://www.portalfiscal.inf.br/cte/wsdl/CTeDistribuicaoDFe", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode cteDistDFeInteresse(XmlNode cteDadosMsg)
        {
            // Invoke finds the method metadata by this name, so it must match the C# method name.
            // A SOAP fault becomes a SoapException.
            object[] results = Invoke("cteDistDFeInteresse", new object[] { cteDadosMsg });
            return (XmlNode)results[0];
        }
    }
}
