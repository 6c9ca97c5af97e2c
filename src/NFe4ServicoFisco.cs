/*
 * Each NF-e method creates a fresh proxy for its 4.00 service, uses pURL when it is non-empty,
 * attaches the inherited Certificado, parses pXML and returns the reply's OuterXml. The NFC-e
 * methods only forward to those NF-e methods, so every request passes through the same seven
 * calls. CUF and VersaoDados play no part here, unlike in the 3.10 client.
 */
using BibliotecaLorrelinAlveRel.DFeServicos.RecepcaoEvento4;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Common
{
    /// <summary>
    /// Client for the NF-e and NFC-e 4.00 services. No method here sends a SOAP header. The server
    /// also creates this class for the certificate, signing and validation commands.
    /// </summary>
    public class NFe4ServicoFisco : BaseServicosFiscoClass
    {
        public NFe4ServicoFisco()
        {
            // This marks the instance as tpFiNFe4 even when it is used for NFC-e.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiNFe4;
        }

        public string CadConsultaCadastroNFe4(string pXML, string pURL = "")
        {
            // Each proxy is created per call, so the Url and certificate set here do not carry
            // over to the next call.
            NFeServicos.CadConsultaCadastro4.CadConsultaCadastro4 ws = new NFeServicos.CadConsultaCadastro4.CadConsultaCadastro4();
            // An empty pURL keeps the address built into the proxy.
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            // The certificate is attached to the new proxy for this single request.
            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            // LoadXml throws on malformed input, so nothing is sent.
            xmlNFe.LoadXml(pXML);

            // Unlike the 3.10 version, this call sends no nfeCabecMsg header; the operation is
            // consultaCadastro.
            return ws.consultaCadastro(xmlNFe).OuterXml;
        }

        public string NFeAutorizacao4(string pXML, string pURL = "")
        {
            NFeServicos.NFeAutorizacao4.NFeAutorizacao4 ws = new NFeServicos.NFeAutorizacao4.NFeAutorizacao4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The batch is sent as parsed XML, and the result element comes back as text.
            return ws.nfeAutorizacaoLote(xmlNFe).OuterXml;
        }

        public string NFeConsulta4(string pXML, string pURL = "")
        {
            NFeServicos.NFeConsultaProtocolo4.NFeConsultaProtocolo4 ws = new NFeServicos.NFeConsultaProtocolo4.NFeConsultaProtocolo4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The operation is nfeConsultaNF, under the NFeConsultaProtocolo4 service.
            return ws.nfeConsultaNF(xmlNFe).OuterXml;
        }

        public string NFeInutilizacao4(string pXML, string pURL = "")
        {
            NFeServicos.NFeInutilizacao4.NFeInutilizacao4 ws = new NFeServicos.NFeInutilizacao4.NFeInutilizacao4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The caller's XML is the whole request body; nothing is added to it.
            return ws.nfeInutilizacaoNF(xmlNFe).OuterXml;
        }

        public string NFeRetAutorizacao4(string pXML, string pURL = "")
        {
            NFeServicos.NFeRetAutorizacao4.NFeRetAutorizacao4 ws = new NFeServicos.NFeRetAutorizacao4.NFeRetAutorizacao4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The reply to the batch status query is returned exactly as the service sent it.
            return ws.nfeRetAutorizacaoLote(xmlNFe).OuterXml;
        }

        public string NFeStatusServico4(string pXML, string pURL = "")
        {
            NFeServicos.NFeStatusServico4.NFeStatusServico4 ws = new NFeServicos.NFeStatusServico4.NFeStatusServico4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // The status reply is returned as the OuterXml of the result element.
            return ws.nfeStatusServicoNF(xmlNFe).OuterXml;
        }

        public string NFeRecepcaoEvento4(string pXML, string pURL = "")
        {
            // NFeRecepcaoEvento4 comes from the DFeServicos.RecepcaoEvento4 namespace, not from
            // NFeServicos.
            NFeRecepcaoEvento4 ws = new NFeRecepcaoEvento4();
            if (pURL != "")
            {
                ws.Url = pURL;
            }

            ws.ClientCertificates.Add(Certificado);

            XmlDocument xmlNFe = new XmlDocument();
            xmlNFe.LoadXml(pXML);

            // Every event reaches this call, including EPEC events forwarded from
            // NFCeRecepcaoEPEC4.
            return ws.nfeRecepcaoEventoNF(xmlNFe).OuterXml;
        }

        // NFC-e uses the same 4.00 services as NF-e; the server passes the NFC-e address of each
        // command in pURL. EPEC is an event, and its status query is a status query.

        public string NFCeAutorizacao4(string pXML, string pURL = "")
        {
            // Only pURL distinguishes NFC-e from NF-e here; with an empty pURL the request goes to
            // the NF-e proxy's default address.
            return NFeAutorizacao4(pXML, pURL);
        }

        public string NFCeConsulta4(string pXML, string pURL = "")
        {
            // This forwards to the NF-e protocol query, using the caller's address.
            return NFeConsulta4(pXML, pURL);
        }

        public string NFCeInutilizacao4(string pXML, string pURL = "")
        {
            // NFC-e number voiding uses the same service and body as NF-e.
            return NFeInutilizacao4(pXML, pURL);
        }

        public string NFCeRetAutorizacao4(string pXML, string pURL = "")
        {
            // The batch result query is shared with NF-e.
            return NFeRetAutorizacao4(pXML, pURL);
        }

        public string NFCeStatusServico4(string pXML, string pURL = "")
        {
            // The NFC-e status query is the NF-e status call made at the NFC-e address.
            return NFeStatusServico4(pXML, pURL);
        }

        public string NFCeRecepcaoEvento4(string pXML, string pURL = "")
        {
            // An NFC-e event goes through the same event proxy as an NF-e event.
            return NFeRecepcaoEvento4(pXML, pURL);
        }

        public string NFCeRecepcaoEPEC4(string pXML, string pURL = "")
        {
            // An EPEC submission is sent as an ordinary event.
            return NFeRecepcaoEvento4(pXML, pURL);
        }

        public string NFCeStatusServicoEPEC4(string pXML, string pURL = "")
        {
            // The EPEC status query is sent as an ordinary status query.
            return NFeStatusServico4(pXML, pURL);
        }
    }
}
