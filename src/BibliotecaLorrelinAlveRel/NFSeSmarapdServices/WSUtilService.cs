// Cliente do serviço WSUtil da NFS-e SmarAPD (SOAP 1.1).
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace BibliotecaLorrelinAlveRel.NFSeSmarapdServices.WSUtilService
{
    [WebServiceBinding(Name = "WSUtilSoapBinding", Namespace = "http://services.tbw/")]
    public class WSUtilService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Uses SOAP 1.1 with a default Url that can be changed before calling.
        /// </summary>
        public WSUtilService()
        {
            Url = "http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSUtil";
        }

        /// <summary>
        /// Three int parameters are serialized as decimal text. Each element takes its parameter's
        /// name, and the result is read from urlNfdResult.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://services.tbw/", ResponseNamespace = "http://services.tbw/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string urlNfd(int codMunicipio, int numeroNfd, int serieNfd, string inscricaoMunicipal)
        {
            // Invoke maps the values by position, so this array must follow the parameter order.
            object[] results = Invoke("urlNfd", new object[] { codMunicipio, numeroNfd, serieNfd, inscricaoMunicipal });
            return (string)results[0];
        }
    }
}
