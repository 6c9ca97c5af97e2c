/*
 * Seven methods follow one path. Each creates a fresh proxy for its service, sets pURL when it is
 * non-empty, and attaches the inherited Certificado. It then fills that service's own nfeCabecMsg
 * from CUF and VersaoDados, parses pXML, calls the service and returns the reply's OuterXml. CUF
 * and VersaoDados are read at call time, so they must be set before any call.
 */
using BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    /// <summary>
    /// Client for the NF-e 3.10 services. Every call sends an nfeCabecMsg SOAP header filled from
    /// CUF and VersaoDados.
    /// </summary>
    public class NFe3ServicoFisco : BaseServicosFiscoClass
    {
        public NFe3ServicoFisco()
        {
            // TipoServico is inherited from BaseServicosFiscoClass; this constructor marks the
            // instance as the NF-e 3.10 kind.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiNFe3;
        }

        /// <summary>
        /// Copied into cUF on each call's header; a null value leaves the element out of the
        /// header.
        /// </summary>
        public string CUF { get; set; }
        public string VersaoDados { get; set; }

        public string CadConsultaCadastroNFe(string pXML, string pURL = "")
        {
            // The full namespace is needed because every service namespace declares its own proxy
            // and its own nfeCabecMsg.
            NFeServicos.CadConsultaCadastro2.CadConsultaCadastro2 ws = new NFeServicos.CadConsultaCadastro2.CadConsultaCadastro2();
            // An empty pURL keeps the proxy's built-in default address.
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            // The proxy is new on every call, so the certificate is added once and certificates
            // never pile up across calls.
            ws.ClientCertificates.Add(Certificado);

            NFeServicos.CadConsultaCadastro2.nfeCabecMsg cab = new NFeServicos.CadConsultaCadastro2.nfeCabecMsg();
            // The object is assigned before it is filled; this still works because the header is
            // serialized only when the call runs.
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            // Malformed pXML makes LoadXml throw XmlException before any request is sent.
            xmlNFe.LoadXml(pXML);

            // The parsed document is sent as the nfeDadosMsg body, and the reply element is
            // returned as text.
            return ws.consultaCadastro2(xmlNFe).OuterXml;
        }

        public string NFeAutorizacao(string pXML, string pURL = "")
        {
            NFeServicos.NfeAutorizacao.NfeAutorizacao ws = new NFeServicos.NfeAutorizacao.NfeAutorizacao();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            NFeServicos.NfeAutorizacao.nfeCabecMsg cab = new NFeServicos.NfeAutorizacao.nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // Same path as the other methods, except that the call goes to nfeAutorizacaoLote of
            // the authorization service.
            return ws.nfeAutorizacaoLote(xmlNFe).OuterXml;
        }

        public string NFeConsulta(string pXML, string pURL = "")
        {
            NFeServicos.NfeConsulta2.NfeConsulta2 ws = new NFeServicos.NfeConsulta2.NfeConsulta2();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            NFeServicos.NfeConsulta2.nfeCabecMsg cab = new NFeServicos.NfeConsulta2.nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The result element's OuterXml includes the element itself, not only its contents.
            return ws.nfeConsultaNF2(xmlNFe).OuterXml;
        }

        public string NFeInutilizacao(string pXML, string pURL = "")
        {
            NFeServicos.NfeInutilizacao2.NfeInutilizacao2 ws = new NFeServicos.NfeInutilizacao2.NfeInutilizacao2();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            NFeServicos.NfeInutilizacao2.nfeCabecMsg cab = new NFeServicos.NfeInutilizacao2.nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The header, the certificate and the address are set per call, so two calls on one
            // instance can use different URLs.
            return ws.nfeInutilizacaoNF2(xmlNFe).OuterXml;
        }

        public string NFeRetAutorizacao(string pXML, string pURL = "")
        {
            NFeServicos.NfeRetAutorizacao.NfeRetAutorizacao ws = new NFeServicos.NfeRetAutorizacao.NfeRetAutorizacao();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            NFeServicos.NfeRetAutorizacao.nfeCabecMsg cab = new NFeServicos.NfeRetAutorizacao.nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The reply to the batch query is returned as text, exactly as the service sent it.
            return ws.nfeRetAutorizacaoLote(xmlNFe).OuterXml;
        }

        public string NFeStatusServico(string pXML, string pURL = "")
        {
            NFeServicos.NfeStatusServico2.NfeStatusServico2 ws = new NFeServicos.NfeStatusServico2.NfeStatusServico2();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            // Even the status query goes out with the client certificate.
            ws.ClientCertificates.Add(Certificado);

            NFeServicos.NfeStatusServico2.nfeCabecMsg cab = new NFeServicos.NfeStatusServico2.nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            return ws.nfeStatusServicoNF2(xmlNFe).OuterXml;
        }

        /// <summary>
        /// Uses the same event service as DFeServicoFisco.DFeRecepcaoEvento, at the address given
        /// for this command.
        /// </summary>
        public string NFeRecepcaoEvento(string pXML, string pURL = "")
        {
            RecepcaoEvento ws = new RecepcaoEvento();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            // The unqualified nfeCabecMsg comes from DFeServicos.RecepcaoEvento, the event
            // service's own header type.
            nfeCabecMsg cab = new nfeCabecMsg();
            ws.nfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // This sends through the shared event proxy rather than a proxy in the NFeServicos
            // namespace.
            return ws.nfeRecepcaoEvento(xmlNFe).OuterXml;
        }
    }
}
