/*
 * Sends eSocial event batches and batch queries to their web services and returns each reply as an
 * XML string. Both methods take the same path: create a proxy, optionally override its endpoint,
 * attach the inherited client certificate, parse pXML, send only its root element, and return the
 * response's OuterXml.
 */
using BibliotecaLorrelinAlveRel.ESocialServicos.ConsultarLote;
using BibliotecaLorrelinAlveRel.ESocialServicos.EnviarLote;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class ESocialServicoFisco : BaseServicosFiscoClass
    {
        public ESocialServicoFisco()
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiESocial;
        }

        /// <summary>
        /// An empty pURL keeps the proxy's built-in endpoint, and LoadXml throws XmlException on
        /// malformed pXML before any request is sent.
        /// </summary>
        public string ESocialConsultarLote(string pXML, string pURL = "")
        {
            ServicoConsultarLoteEventos ws = new ServicoConsultarLoteEventos();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.ConsultarLoteEventos(xml.DocumentElement).OuterXml;
        }

        public string ESocialEnviarLote(string pXML, string pURL = "")
        {
            ServicoEnviarLoteEventos ws = new ServicoEnviarLoteEventos();
            if (pURL != "")
                ws.Url = pURL;

            ws.ClientCertificates.Add(this.Certificado);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(pXML);

            return ws.EnviarLoteEventos(xml.DocumentElement).OuterXml;
        }


    }
}
