/*
 * Wraps the MDFe web service operations so each takes an XML string and returns the reply as an
 * XML string. Every method creates its own proxy, optionally overrides the endpoint and attaches
 * the inherited client certificate. All but MDFeRecepcaoSinc also fill a message header from CUF
 * and VersaoDados before sending the parsed document. Changes to CUF or VersaoDados therefore
 * affect every later call made on the same instance.
 */
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class MDFeServicoFisco : BaseServicosFiscoClass
    {
        public string CUF { get; set; }
        public string VersaoDados { get; set; }

        public MDFeServicoFisco() 
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiMDFe;
            this.CUF = "35";//SP
            // VersaoDados defaults to 1.00 and is placed in each request header, so set it before
            // calling if a different layout version is needed.
            this.VersaoDados = "1.00";
        }

        public string MDFeRecepcao(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeRecepcao.MDFeRecepcao ws = new MDFeServicos.MDFeRecepcao.MDFeRecepcao();
            // An empty pURL leaves the proxy on its generated default address.
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            MDFeServicos.MDFeRecepcao.mdfeCabecMsg cab = new MDFeServicos.MDFeRecepcao.mdfeCabecMsg();
            // Each service namespace has its own header type, so the header cannot be shared
            // between methods even though the fields set are the same.
            ws.mdfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xml = new XmlDocument();
            // LoadXml throws XmlException for malformed input, so nothing is sent in that case.
            xml.LoadXml(pXML);

            // The whole XmlDocument is sent here, unlike the eSocial and Reinf senders, which pass
            // only its root element.
            return ws.mdfeRecepcaoLote(xml).OuterXml;
        }
        public string MDFeRetRecepcao(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeRetRecepcao.MDFeRetRecepcao ws = new MDFeServicos.MDFeRetRecepcao.MDFeRetRecepcao();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            MDFeServicos.MDFeRetRecepcao.mdfeCabecMsg cab = new MDFeServicos.MDFeRetRecepcao.mdfeCabecMsg();
            ws.mdfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.mdfeRetRecepcao(xml).OuterXml;
        }

        public string MDFeRecepcaoEvento(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeRecepcaoEvento.MDFeRecepcaoEvento ws = new MDFeServicos.MDFeRecepcaoEvento.MDFeRecepcaoEvento();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            MDFeServicos.MDFeRecepcaoEvento.mdfeCabecMsg cab = new MDFeServicos.MDFeRecepcaoEvento.mdfeCabecMsg();
            ws.mdfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.mdfeRecepcaoEvento(xml).OuterXml;
        }

        public string MDFeConsulta(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeConsulta.MDFeConsulta ws = new MDFeServicos.MDFeConsulta.MDFeConsulta();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            MDFeServicos.MDFeConsulta.mdfeCabecMsg cab = new MDFeServicos.MDFeConsulta.mdfeCabecMsg();
            ws.mdfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.mdfeConsultaMDF(xml).OuterXml;
        }

        public string MDFeStatusServico(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeStatusServico.MDFeStatusServico ws = new MDFeServicos.MDFeStatusServico.MDFeStatusServico();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            MDFeServicos.MDFeStatusServico.mdfeCabecMsg cab = new MDFeServicos.MDFeStatusServico.mdfeCabecMsg();
            ws.mdfeCabecMsgValue = cab;
            cab.cUF = CUF;
            cab.versaoDados = VersaoDados;

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.mdfeStatusServicoMDF(xml).OuterXml;
        }

        public string MDFeRecepcaoSinc(string pXML, string pURL = "")
        {
            MDFeServicos.MDFeRecepcaoSinc.MDFeRecepcaoSinc ws = new MDFeServicos.MDFeRecepcaoSinc.MDFeRecepcaoSinc();
            if (pURL != "")
                ws.Url = pURL;


            // The synchronous reception sets no header and does not parse pXML. The raw string
            // goes straight to the proxy.
            ws.ClientCertificates.Add(this.Certificado);

            return ws.mdfeRecepcao(pXML).OuterXml;
        }

     
    }
}
