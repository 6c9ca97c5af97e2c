/*
 * Calls the distribution and event reception web service proxies and returns each reply's outer
 * XML. Every method creates its own proxy, keeps its built-in endpoint unless pURL is non-empty,
 * and adds the inherited Certificado. It then parses pXML into an XmlDocument, so malformed input
 * throws before any request. CUF and VersaoDados are read only by DFeRecepcaoEvento, which sends
 * them in an nfeCabecMsg header. DFeRecepcaoEvento4 sends no header.
 */
using BibliotecaLorrelinAlveRel.DFeServicos.CTeDistribuicaoDFe;
using BibliotecaLorrelinAlveRel.DFeServicos.NFeDistribuicaoDFe;
using BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento;
using BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento4;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class DFeServicoFisco : BaseServicosFiscoClass
    {
        public DFeServicoFisco()
        {
            // Marks the instance with the DFe service type at construction.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiDFe;
        }

        public string CUF { get; set; }
        public string VersaoDados { get; set; }

        /// <summary>
        /// Sends the parsed request through the CT-e distribution proxy's cteDistDFeInteresse
        /// operation, without a header.
        /// </summary>
        public string CTeDistribuicaoDFe(string pXML, string pURL = "")
        {
            var cteDistDFeInteresse = new CTeDistribuicaoDFe();
            if (pURL != "")
            {
                cteDistDFeInteresse.Url = pURL;
            }

            cteDistDFeInteresse.ClientCertificates.Add(Certificado);

            XmlDocument xmlCTes = new XmlDocument();
            xmlCTes.LoadXml(pXML);
            return cteDistDFeInteresse.cteDistDFeInteresse(xmlCTes).OuterXml;
        }

        /// <summary>
        /// Same flow as CTeDistribuicaoDFe, but through the NF-e distribution proxy.
        /// </summary>
        public string NFeDistribuicaoDFe(string pXML, string pURL = "")
        {
            var nfeDistDFeInteresse = new NFeDistribuicaoDFe();

            if (pURL != "")
            {
                nfeDistDFeInteresse.Url = pURL;
            }

            nfeDistDFeInteresse.ClientCertificates.Add(Certificado);

            XmlDocument xmlNfes = new XmlDocument();
            xmlNfes.LoadXml(pXML);
            return nfeDistDFeInteresse.nfeDistDFeInteresse(xmlNfes).OuterXml;
        }

        public string DFeRecepcaoEvento(string pXML, string pURL = "")
        {
            var recepcaoEvento = new RecepcaoEvento();
            if (pURL != "")
            {
                recepcaoEvento.Url = pURL;
            }

            recepcaoEvento.ClientCertificates.Add(Certificado);

            // The header is built from CUF and VersaoDados at call time; if they are unset, its
            // fields are null.
            var cab = new DFeServicos.RecepcaoEvento.nfeCabecMsg()
            {
                cUF = CUF,
                versaoDados = VersaoDados
            };

            recepcaoEvento.nfeCabecMsgValue = cab;

            XmlDocument xmlNfes = new XmlDocument();
            xmlNfes.LoadXml(pXML);
            return recepcaoEvento.nfeRecepcaoEvento(xmlNfes).OuterXml;
        }

        /// <summary>
        /// Uses the NFeRecepcaoEvento4 proxy and sets no header, so CUF and VersaoDados play no
        /// part here.
        /// </summary>
        public string DFeRecepcaoEvento4(string pXML, string pURL = "")
        {
            var recepcaoEvento = new NFeRecepcaoEvento4();
            if (pURL != "")
            {
                recepcaoEvento.Url = pURL;
            }

            recepcaoEvento.ClientCertificates.Add(Certificado);

            XmlDocument xmlNfes = new XmlDocument();
            xmlNfes.LoadXml(pXML);
            return recepcaoEvento.nfeRecepcaoEventoNF(xmlNfes).OuterXml;
        }
    }
}
