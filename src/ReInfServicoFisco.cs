/*
 * Sends Reinf event batches and queries consolidated information, returning each reply as an XML
 * string. Both methods attach the inherited client certificate. Sending parses pXML and passes its
 * root element, while the query is built only from the three contributor properties, which are
 * read from the instance at call time.
 */
using BibliotecaLorrelinAlveRel.Reinf.ConsultasReinf;
using BibliotecaLorrelinAlveRel.Reinf.RecepcaoLote;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;

namespace BibliotecaLorrelinAlveRel.Common
{
    internal class ReInfServicoFisco : BaseServicosFiscoClass
    {
        public byte TipoInscricaoContribuinte { get; set; }
        public string NumeroInscricaoContribuinte { get; set; }
        public string NumeroProtocoloFechamento { get; set; }
        public ReInfServicoFisco()
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiReInf;
            // If the caller never sets these properties, the defaults of 0 and empty strings are
            // passed to the query as they are.
            this.TipoInscricaoContribuinte = 0;
            this.NumeroInscricaoContribuinte = "";
            this.NumeroProtocoloFechamento = "";
        }
        public string ReInfEnviarLote(string pXML, string pURL = "")
        {
            RecepcaoLoteReinf ws = new RecepcaoLoteReinf();
            if (pURL != "")
                ws.Url = pURL;
            ws.ClientCertificates.Add(this.Certificado);
            
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            xml.LoadXml(pXML);

            // The proxy receives the root element, not the document.
            return ws.ReceberLoteEventos(xml.DocumentElement).OuterXml;
        }
        public string ReInfConsultarLote(string pXML, string pURL = "")
        {
            ConsultasReinf ws = new ConsultasReinf();
            if (pURL != "")
                ws.Url = pURL;
            ws.ClientCertificates.Add(this.Certificado);

            return ws.ConsultaInformacoesConsolidadas(this.TipoInscricaoContribuinte, this.NumeroInscricaoContribuinte, this.NumeroProtocoloFechamento).OuterXml;
        }
    }
}
