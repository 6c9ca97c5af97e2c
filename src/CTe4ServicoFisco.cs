/*
 * Sends XML requests to the version-4 CT-e web service proxies and returns each reply as its outer
 * XML string. Every method builds a fresh proxy, optionally points it at another endpoint,
 * attaches the certificate held by the base class and makes one call. The three reception methods
 * hand pXML to the proxy as a raw string. The consult, event and status methods first parse it
 * into an XmlDocument. No state passes between calls except the inherited Certificado.
 */
using BibliotecaLorrelinAlveRel.CTeServicos.CTeConsultaV4;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoEventoV4;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoGTVeV4;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoOSV4;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeRecepcaoSincV4;
using BibliotecaLorrelinAlveRel.CTeServicos.CTeStatusServicoV4;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class CTe4ServicoFisco : BaseServicosFiscoClass
    {
        public CTe4ServicoFisco()
        {
            // Tags the instance with the version-4 CT-e service type as soon as it is built,
            // before any request is made.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiCTe4;
        }

        public string CUF { get; set; }
        public string VersaoDados { get; set; }

        /// <summary>
        /// The XML goes out unparsed, so malformed input is not rejected locally the way
        /// CTeConsulta rejects it.
        /// </summary>
        public string CTeRecepcaoSinc(string pXML, string pURL = "")
        {
            var service = new CTeRecepcaoSincV4();
            // An empty pURL keeps the endpoint the proxy was built with; any other value applies
            // to this call only, since the proxy is discarded when the method returns.
            if (pURL != "")
            {
                service.Url = pURL;
            }

            // The request is sent with the inherited Certificado as its client certificate, so
            // that property must hold the right certificate before the call.
            service.ClientCertificates.Add(Certificado);

            // Only the reply node's markup is returned; callers parse it again if they need the
            // fields.
            return service.cteRecepcao(pXML).OuterXml;
        }

        public string CTeRecepcaoGTVeSinc(string pXML, string pURL = "")
        {
            var service = new CTeRecepcaoGTVeV4();
            if (pURL != "")
            {
                service.Url = pURL;
            }

            service.ClientCertificates.Add(Certificado);

            return service.cteRecepcaoGTVe(pXML).OuterXml;
        }

        public string CTeRecepcaoOSSinc(string pXML, string pURL = "")
        {
            var service = new CTeRecepcaoOSV4();
            if (pURL != "")
            {
                service.Url = pURL;
            }

            service.ClientCertificates.Add(Certificado);

            return service.cteRecepcaoOS(pXML).OuterXml;
        }

        public string CTeConsulta(string pXML, string pURL = "")
        {
            CTeConsultaV4 cteConsulta = new CTeConsultaV4();
            if (pURL != "")
            {
                cteConsulta.Url = pURL;
            }

            cteConsulta.ClientCertificates.Add(Certificado);

            XmlDocument xmlCTe = new XmlDocument();

            // LoadXml throws XmlException on malformed pXML, so nothing is sent in that case.
            xmlCTe.LoadXml(pXML);

            return cteConsulta.cteConsultaCT(xmlCTe).OuterXml;
        }

        public string CTeRecepcaoEvento(string pXML, string pURL = "")
        {
            CTeRecepcaoEventoV4 cteRecepcaoEvento = new CTeRecepcaoEventoV4();
            if (pURL != "")
            {
                cteRecepcaoEvento.Url = pURL;
            }

            cteRecepcaoEvento.ClientCertificates.Add(Certificado);

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteRecepcaoEvento.cteRecepcaoEvento(xmlCTe).OuterXml;
        }

        public string CTeStatusServico(string pXML, string pURL = "")
        {
            CTeStatusServicoV4 cteStatusServico = new CTeStatusServicoV4();

            if (pURL != "")
            {
                cteStatusServico.Url = pURL;
            }

            cteStatusServico.ClientCertificates.Add(Certificado);

            XmlDocument xmlCTe = new XmlDocument();

            xmlCTe.LoadXml(pXML);

            return cteStatusServico.cteStatusServicoCT(xmlCTe).OuterXml;
        }
    }
}
