// Cliente do serviço WSEntrada da NFS-e SmarAPD (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace BibliotecaLorrelinAlveRel.NFSeSmarapdServices.WSEntradaService
{
    [WebServiceBinding(Name = "WSEntradaSoapBinding", Namespace = "http://services.tbw/")]
    public class WSEntradaService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses a SOAP 1.1 client with a default Url that callers may overwrite.
        /// </summary>
        public WSEntradaService()
        {
            Url = "http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada";
        }

        /// <summary>
        /// Parameters have no XmlElement attributes, so each element is named after its parameter,
        /// and renaming one changes the request. The return value is read from the default
        /// nfdEntradaResult element. The empty action sends an empty SOAPAction.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://services.tbw/", ResponseNamespace = "http://services.tbw/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string nfdEntrada(string usuario, string senha, int codMunicipio, string nfd)
        {
            // Position in this array must match the parameter order. codMunicipio is written as
            // decimal text.
            object[] results = Invoke("nfdEntrada", new object[] { usuario, senha, codMunicipio, nfd });
            return (string)results[0];
        }

        /// <summary>
        /// nfdEntradaCancelar takes no codMunicipio, unlike nfdEntrada. Its children are usuario,
        /// senha and nfd.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://services.tbw/", ResponseNamespace = "http://services.tbw/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string nfdEntradaCancelar(string usuario, string senha, string nfd)
        {
            // nfd is sent as a string, so any XML inside it is escaped as text.
            object[] results = Invoke("nfdEntradaCancelar", new object[] { usuario, senha, nfd });
            return (string)results[0];
        }

        /// <summary>
        /// Here inscricaoMunicipal comes before codMunicipio, the reverse of the order in urlNfd.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://services.tbw/", ResponseNamespace = "http://services.tbw/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string consultarAtividades(string usuario, string senha, string inscricaoMunicipal, int codMunicipio)
        {
            // The array keeps that order. The string result comes from consultarAtividadesResult.
            object[] results = Invoke("consultarAtividades", new object[] { usuario, senha, inscricaoMunicipal, codMunicipio });
            return (string)results[0];
        }
    }
}
