/*
 * Wraps the CT-e web service proxies that need a message header, returning each reply's outer XML.
 * Every method creates its own proxy, replaces the endpoint when pURL is not empty, adds the
 * inherited Certificado and attaches a header filled from CUF and VersaoDados. It then parses pXML
 * into an XmlDocument and makes one call. CUF and VersaoDados are the only state the methods
 * share, so callers set them before any request. Each header type belongs to its own proxy
 * namespace, which is why each method builds its own header.
 */
using BibliotecaLorrelinAlveRel.CTeServicos.CTeConsulta;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeInutilizacao;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcao;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoEvento;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRetRecepcao;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeStatusServico;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class CTeServicoFisco : BaseServicosFiscoClass
    {
        public CTeServicoFisco()
        {
            // Marks the instance with the CT-e service type at construction.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiCTe;
        }

        /// <summary>
        /// Copied into the cUF field of every request header; if it is left unset, the header
        /// carries null.
        /// </summary>
        public string CUF { get; set; }
        /// <summary>
        /// Copied into the versaoDados field of every request header, alongside CUF.
        /// </summary>
        public string VersaoDados { get; set; }

        public string CTeRecepcao(string pXML, string pURL = "")
        {
            CteRecepcao cteRecepcao = new CteRecepcao();
            // An empty pURL keeps the proxy's built-in endpoint; any other value applies only to
            // this call.
            if (pURL != "")
            {
                cteRecepcao.Url = pURL;
            }

            cteRecepcao.ClientCertificates.Add(Certificado);

            // The header type is qualified by namespace because every proxy namespace imported
            // here defines its own cteCabecMsg.
            CTeServicos.CTeRecepcao.cteCabecMsg cab = new CTeServicos.CTeRecepcao.cteCabecMsg();
            // The header is attached before its fields are filled; the values it carries come from
            // CUF and VersaoDados when the method runs, so changing them later affects only later
            // calls.
            cteRecepcao.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            // LoadXml throws XmlException on malformed pXML, so a bad document fails before any
            // request is sent.
            xmlCTe.LoadXml(pXML);

            // The reply node's OuterXml is returned as a string, leaving the caller to parse it.
            return cteRecepcao.cteRecepcaoLote(xmlCTe).OuterXml;
        }

        public string CTeRetRecepcao(string pXML, string pURL = "")
        {
            CteRetRecepcao cteRetRecepcao = new CteRetRecepcao();
            if (pURL != "")
            {
                cteRetRecepcao.Url = pURL;
            }

            cteRetRecepcao.ClientCertificates.Add(Certificado);

            CTeServicos.CTeRetRecepcao.cteCabecMsg cab = new CTeServicos.CTeRetRecepcao.cteCabecMsg();
            cteRetRecepcao.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteRetRecepcao.cteRetRecepcao(xmlCTe).OuterXml;
        }

        public string CTeStatusServico(string pXML, string pURL = "")
        {
            CteStatusServico cteStatusServico = new CteStatusServico();
            if (pURL != "")
            {
                cteStatusServico.Url = pURL;
            }

            cteStatusServico.ClientCertificates.Add(Certificado);

            CTeServicos.CTeStatusServico.cteCabecMsg cab = new CTeServicos.CTeStatusServico.cteCabecMsg();
            cteStatusServico.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteStatusServico.cteStatusServicoCT(xmlCTe).OuterXml;
        }

        public string CTeInutilizacao(string pXML, string pURL = "")
        {
            CteInutilizacao cteInutilizacao = new CteInutilizacao();
            if (pURL != "")
            {
                cteInutilizacao.Url = pURL;
            }

            cteInutilizacao.ClientCertificates.Add(Certificado);

            CTeServicos.CTeInutilizacao.cteCabecMsg cab = new CTeServicos.CTeInutilizacao.cteCabecMsg();
            cteInutilizacao.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteInutilizacao.cteInutilizacaoCT(xmlCTe).OuterXml;
        }

        /// <summary>
        /// Uses the consult proxy's cteConsultaCT operation, with the same header and certificate
        /// steps as the other methods.
        /// </summary>
        public string CTeConsultaProtocolo(string pXML, string pURL = "")
        {
            CteConsulta cteConsulta = new CteConsulta();
            if (pURL != "")
            {
                cteConsulta.Url = pURL;
            }
            cteConsulta.ClientCertificates.Add(Certificado);

            CTeServicos.CTeConsulta.cteCabecMsg cab = new CTeServicos.CTeConsulta.cteCabecMsg();
            cteConsulta.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteConsulta.cteConsultaCT(xmlCTe).OuterXml;
        }

        public string CTeRecepcaoEvento(string pXML, string pURL = "")
        {
            CteRecepcaoEvento cteRecepcaoEvento = new CteRecepcaoEvento();
            if (pURL != "")
            {
                cteRecepcaoEvento.Url = pURL;
            }

            cteRecepcaoEvento.ClientCertificates.Add(Certificado);

            CTeServicos.CTeRecepcaoEvento.cteCabecMsg cab = new CTeServicos.CTeRecepcaoEvento.cteCabecMsg();
            cteRecepcaoEvento.cteCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteRecepcaoEvento.cteRecepcaoEvento(xmlCTe).OuterXml;
        }
    }
}
