// Cliente do serviço WSSaida da NFS-e SmarAPD (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace BibliotecaLorrelinAlveRel.NFSeSmarapdServicos.WSSaidaService
{
    [WebServiceBinding(Name = "WSSaidaSoapBinding", Namespace = "http://services.tbw/")]
    public class WSSaidaService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.1. The default endpoint can be replaced through Url.
        /// </summary>
        public WSSaidaService()
        {
            Url = "http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSSaida";
        }

        /// <summary>
        /// Element names come from the parameter names. The empty action sends an empty SOAPAction,
        /// and the string result is read from nfdSaidaResult.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://services.tbw/", ResponseNamespace = "http://services.tbw/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string nfdSaida(string usuario, string senha, string inscricaoMunicipal, string recibo)
        {
            // The order of usuario, senha, inscricaoMunicipal and recibo here must match the
            // signature.
            object[] results = Invoke("nfdSaida", new object[] { usuario, senha, inscricaoMunicipal, recibo });
            return (string)results[0];
        }
    }
}
