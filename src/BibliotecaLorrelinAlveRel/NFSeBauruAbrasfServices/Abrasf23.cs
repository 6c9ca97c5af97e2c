// Cliente do serviço Abrasf23 da NFS-e de Bauru, no padrão ABRASF 2.03 (SOAP 1.1): cada operação leva o
// cabeçalho e os dados como texto e devolve o XML de resposta como texto.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFSeBauruAbrasfServices
{
    [WebServiceBinding(Name = "Abrasf23SoapBinding", Namespace = "http://nfse.abrasf.org.br")]
    public class Abrasf23 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.1, since SoapVersion is not changed. Url starts at the default endpoint and
        /// can be reassigned before calling.
        /// </summary>
        public Abrasf23()
        {
            Url = "http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23";
        }

        /// <summary>
        /// RequestElementName and ResponseElementName replace the default wrapper names, so the
        /// body is GerarNfseRequest with unqualified nfseCabecMsg and nfseDadosMsg children. The
        /// strings are escaped as text, so the XML travels as character data rather than nested
        /// elements. The caller serializes it first and parses outputXML afterwards.
        /// </summary>
        [SoapDocumentMethod("http://nfse.abrasf.org.br/GerarNfse", RequestElementName = "GerarNfseRequest", RequestNamespace = "http://nfse.abrasf.org.br", ResponseElementName = "GerarNfseResponse", ResponseNamespace = "http://nfse.abrasf.org.br", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("outputXML", Form = XmlSchemaForm.Unqualified)]
        public string GerarNfse([XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseCabecMsg, [XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseDadosMsg)
        {
            // The header string comes first and the data string second, matching the parameter
            // order.
            object[] results = Invoke("GerarNfse", new object[] { nfseCabecMsg, nfseDadosMsg });
            // outputXML is returned as raw text. Any response XML must be parsed by the caller.
            return (string)results[0];
        }

        /// <summary>
        /// Same layout as GerarNfse, but with the CancelarNfse action and CancelarNfseRequest and
        /// CancelarNfseResponse wrappers.
        /// </summary>
        [SoapDocumentMethod("http://nfse.abrasf.org.br/CancelarNfse", RequestElementName = "CancelarNfseRequest", RequestNamespace = "http://nfse.abrasf.org.br", ResponseElementName = "CancelarNfseResponse", ResponseNamespace = "http://nfse.abrasf.org.br", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("outputXML", Form = XmlSchemaForm.Unqualified)]
        public string CancelarNfse([XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseCabecMsg, [XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseDadosMsg)
        {
            // Cancellation data goes in nfseDadosMsg as escaped text. Its content is not checked
            // here.
            object[] results = Invoke("CancelarNfse", new object[] { nfseCabecMsg, nfseDadosMsg });
            return (string)results[0];
        }

        /// <summary>
        /// The query uses ConsultarNfsePorRpsRequest as its wrapper. The answer again comes back as
        /// outputXML text.
        /// </summary>
        [SoapDocumentMethod("http://nfse.abrasf.org.br/ConsultarNfsePorRps", RequestElementName = "ConsultarNfsePorRpsRequest", RequestNamespace = "http://nfse.abrasf.org.br", ResponseElementName = "ConsultarNfsePorRpsResponse", ResponseNamespace = "http://nfse.abrasf.org.br", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("outputXML", Form = XmlSchemaForm.Unqualified)]
        public string ConsultarNfsePorRps([XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseCabecMsg, [XmlElement(Form = XmlSchemaForm.Unqualified)] string nfseDadosMsg)
        {
            // The name passed to Invoke must equal the method name, or Invoke cannot find the
            // method's SOAP metadata.
            object[] results = Invoke("ConsultarNfsePorRps", new object[] { nfseCabecMsg, nfseDadosMsg });
            return (string)results[0];
        }
    }
}
