/*
 * Each of the three methods creates a fresh Abrasf23 proxy, points it at pURL when one is given,
 * and passes the fixed header string and the caller's XML through unchanged. The proxy's string
 * reply is returned as it arrives. Unlike the NF-e clients, this class adds no client certificate.
 */
using BibliotecaLorrelinAlveRel.NFSeBauruAbrasfServices;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;

namespace BibliotecaLorrelinAlveRel.Common
{
    /// <summary>
    /// Client for Bauru's NFS-e service (ABRASF 2.03). The message goes out as text with the
    /// ABRASF header; the service takes no user or password.
    /// </summary>
    public class NFSeBauruAbrasfService : BaseServicosFiscoClass
    {
        /// <summary>
        /// This header is sent unchanged on every call; version 2.03 appears twice, once as the
        /// attribute and once as versaoDados.
        /// </summary>
        private const string Cabecalho = "<cabecalho versao=\"2.03\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><versaoDados>2.03</versaoDados></cabecalho>";

        public NFSeBauruAbrasfService()
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiNFSeBauruAbrasf;
        }

        public string CancelarNFSe(string pXML, string pURL = "")
        {
            Abrasf23 ws = new Abrasf23();
            // Only the empty string keeps the proxy's default address; any other value, null
            // included, replaces it.
            if (pURL != "")
                ws.Url = pURL;

            return ws.CancelarNfse(Cabecalho, pXML);
        }

        public string GerarNfse(string pXML, string pURL = "")
        {
            Abrasf23 ws = new Abrasf23();
            if (pURL != "")
                ws.Url = pURL;

            return ws.GerarNfse(Cabecalho, pXML);
        }

        public string ConsultarNFSe(string pXML, string pURL = "")
        {
            Abrasf23 ws = new Abrasf23();
            if (pURL != "")
                ws.Url = pURL;

            // The query runs by RPS, so pXML goes to ConsultarNfsePorRps.
            return ws.ConsultarNfsePorRps(Cabecalho, pXML);
        }
    }
}
