/*
 * Runs a TCP command server that lets clients drive fiscal web-service calls, certificate loading
 * and XML signing over a socket. The constructor wires handlers to EvsabexTCPServer events and
 * fills a table that maps lower-case command names to a method name and a service type. For each
 * connection, EvtConnect creates an EvsabexRegTCP record and EvtTipo may pick a service object.
 * EvtDadosCapturados stores named parameters in the record, and EvtComando reads them to run a
 * built-in certificate or signing command, or a service method found by reflection. Replies,
 * errors included, are written back wrapped in InicioDado and FimDado, while Ativar starts or
 * stops the listener and AtivarLog gates all logging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;

namespace BibliotecaLorrelinAlveRel.Common
{
    /// <summary>
    /// Per-client state lives in the EvsabexRegTCP object passed by ref to each handler. The fields
    /// below are shared by every connection handled by this instance.
    /// </summary>
    public class AlveRelServer
    {
        /// <summary>
        /// Listener whose events drive every request. It is started and stopped only through the
        /// Ativar setter.
        /// </summary>
        private EvsabexTCPServer serverTCP;
        /// <summary>
        /// Log writer used by every handler, and only while AtivarLog is true.
        /// </summary>
        private EvsabexLogApp logApp;
        /// <summary>
        /// Mirrors whether serverTCP has been started, so Ativar can skip repeated Iniciar or Parar
        /// calls.
        /// </summary>
        private bool fAtivar;
        /// <summary>
        /// Backing field for AtivarLog. It starts false, so nothing is logged until a caller turns
        /// logging on.
        /// </summary>
        private bool fAtivarLog;
        /// <summary>
        /// Command table. The key is the command in lower case, and the value pairs the public
        /// method name to invoke by reflection with the service type to instantiate for it.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, Type>> fListaServicos;

        /// <summary>
        /// Builds the listener on the given port but does not start it. Setting Ativar to true or
        /// calling Connect begins accepting clients.
        /// </summary>
        public AlveRelServer(int porta)
        {
            serverTCP = new EvsabexTCPServer(porta);
            logApp = new EvsabexLogApp();
            fAtivar = false;
            fAtivarLog = false;

            // Registers the RSA-SHA256 signature description with CryptoConfig under its XML-DSig
            // algorithm identifier, so .NET XML signing and verification can resolve that
            // signature method. The registration is process-wide and is repeated by each new
            // instance.
            CryptoConfig.AddAlgorithm(typeof(System.Deployment.Internal.CodeSigning.RSAPKCS1SHA256SignatureDescription), new string[1] { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256" });

            #region Lista de Serviços 
            // Keys must be lower case and unique. EvtComando looks them up with comando.ToLower(),
            // and Dictionary.Add throws on a repeated key, which would make the constructor fail.
            fListaServicos = new Dictionary<string, KeyValuePair<string, Type>>();
            // These first entries back the built-in commands handled directly in EvtComando's
            // switch. They must still be here for the lookup to succeed, and their type is used
            // only to create a service when the connection has none yet.
            fListaServicos.Add("versao", new KeyValuePair<string, Type>("Versao", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("carregarcertificado", new KeyValuePair<string, Type>("CarregarCertificado", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("carregacertificadobysubject", new KeyValuePair<string, Type>("CarregaCertificadoBySubject", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("carregacertificadobythumbprint", new KeyValuePair<string, Type>("CarregaCertificadoByThumbPrint", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("assinarxml", new KeyValuePair<string, Type>("AssinarXML", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("assinardado", new KeyValuePair<string, Type>("AssinarDado", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("assinarxml256", new KeyValuePair<string, Type>("AssinarXML256", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("assinarxml256semuri", new KeyValuePair<string, Type>("AssinarXML256SemURI", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("validarxml", new KeyValuePair<string, Type>("ValidarXML", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("verificaassinatura", new KeyValuePair<string, Type>("VerificaAssinatura", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("getcnpjcertificado", new KeyValuePair<string, Type>("GetCNPJCertificado", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("listarcertificados", new KeyValuePair<string, Type>("ListarCertificados", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("recarregaambiente", new KeyValuePair<string, Type>("RecarregaAmbiente", typeof(NFe4ServicoFisco)));
            // For the remaining entries, the method named in Key is invoked by reflection in
            // EvtComando's default branch. It must exist as a single public method on the listed
            // type that takes the arguments that branch passes for its service family and returns
            // a string.
            fListaServicos.Add("ctedistribuicaodfe", new KeyValuePair<string, Type>("CTeDistribuicaoDFe", typeof(DFeServicoFisco)));
            fListaServicos.Add("nfedistribuicaodfe", new KeyValuePair<string, Type>("NFeDistribuicaoDFe", typeof(DFeServicoFisco)));
            fListaServicos.Add("dferecepcaoevento", new KeyValuePair<string, Type>("DFeRecepcaoEvento", typeof(DFeServicoFisco)));
            fListaServicos.Add("dferecepcaoevento4", new KeyValuePair<string, Type>("DFeRecepcaoEvento4", typeof(DFeServicoFisco)));
            fListaServicos.Add("esocialconsultarlote", new KeyValuePair<string, Type>("ESocialConsultarLote", typeof(ESocialServicoFisco)));
            fListaServicos.Add("esocialenviarlote", new KeyValuePair<string, Type>("ESocialEnviarLote", typeof(ESocialServicoFisco)));
            fListaServicos.Add("cterecepcao", new KeyValuePair<string, Type>("CTeRecepcao", typeof(CTeServicoFisco)));
            fListaServicos.Add("cteretrecepcao", new KeyValuePair<string, Type>("CTeRetRecepcao", typeof(CTeServicoFisco)));
            fListaServicos.Add("ctestatusservico", new KeyValuePair<string, Type>("CTeStatusServico", typeof(CTeServicoFisco)));
            fListaServicos.Add("cteinutilizacao", new KeyValuePair<string, Type>("CTeInutilizacao", typeof(CTeServicoFisco)));
            fListaServicos.Add("cteconsultaprotocolo", new KeyValuePair<string, Type>("CTeConsultaProtocolo", typeof(CTeServicoFisco)));
            fListaServicos.Add("cterecepcaoevento", new KeyValuePair<string, Type>("CTeRecepcaoEvento", typeof(CTeServicoFisco)));
            // The key and the method name may differ. For example, cterecepcao4 calls
            // CTeRecepcaoSinc on CTe4ServicoFisco, and cteconsultaprotocolo4 calls CTeConsulta.
            fListaServicos.Add("cterecepcao4", new KeyValuePair<string, Type>("CTeRecepcaoSinc", typeof(CTe4ServicoFisco)));
            fListaServicos.Add("cterecepcaogtve4", new KeyValuePair<string, Type>("CTeRecepcaoGTVeSinc", typeof(CTe4ServicoFisco)));
            fListaServicos.Add("cterecepcaoos4", new KeyValuePair<string, Type>("CTeRecepcaoOSSinc", typeof(CTe4ServicoFisco)));
            // These keys reuse method names of the older CTe entries but resolve on
            // CTe4ServicoFisco, because GetMethod is called on the concrete type of the service
            // object.
            fListaServicos.Add("ctestatusservico4", new KeyValuePair<string, Type>("CTeStatusServico", typeof(CTe4ServicoFisco)));
            fListaServicos.Add("cteconsultaprotocolo4", new KeyValuePair<string, Type>("CTeConsulta", typeof(CTe4ServicoFisco)));
            fListaServicos.Add("cterecepcaoevento4", new KeyValuePair<string, Type>("CTeRecepcaoEvento", typeof(CTe4ServicoFisco)));
            fListaServicos.Add("mdferecepcao", new KeyValuePair<string, Type>("MDFeRecepcao", typeof(MDFeServicoFisco)));
            fListaServicos.Add("mdferecepcaosinc", new KeyValuePair<string, Type>("MDFeRecepcaoSinc", typeof(MDFeServicoFisco)));
            fListaServicos.Add("mdferetrecepcao", new KeyValuePair<string, Type>("MDFeRetRecepcao", typeof(MDFeServicoFisco)));
            fListaServicos.Add("mdferecepcaoevento", new KeyValuePair<string, Type>("MDFeRecepcaoEvento", typeof(MDFeServicoFisco)));
            fListaServicos.Add("mdfeconsulta", new KeyValuePair<string, Type>("MDFeConsulta", typeof(MDFeServicoFisco)));
            fListaServicos.Add("mdfestatusservico", new KeyValuePair<string, Type>("MDFeStatusServico", typeof(MDFeServicoFisco)));
            fListaServicos.Add("cadconsultacadastronfe", new KeyValuePair<string, Type>("CadConsultaCadastroNFe", typeof(NFe3ServicoFisco)));
            // cadconsultacadastro2 is a second key for the same method as cadconsultacadastronfe.
            // The same pairing repeats for nfeconsultanf2, nfeinutilizacao2 and nfestatusservico2.
            fListaServicos.Add("cadconsultacadastro2", new KeyValuePair<string, Type>("CadConsultaCadastroNFe", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfeautorizacao", new KeyValuePair<string, Type>("NFeAutorizacao", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfeconsulta", new KeyValuePair<string, Type>("NFeConsulta", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfeconsultanf2", new KeyValuePair<string, Type>("NFeConsulta", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfeinutilizacao", new KeyValuePair<string, Type>("NFeInutilizacao", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfeinutilizacao2", new KeyValuePair<string, Type>("NFeInutilizacao", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nferetautorizacao", new KeyValuePair<string, Type>("NFeRetAutorizacao", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfestatusservico", new KeyValuePair<string, Type>("NFeStatusServico", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nfestatusservico2", new KeyValuePair<string, Type>("NFeStatusServico", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("nferecepcaoevento", new KeyValuePair<string, Type>("NFeRecepcaoEvento", typeof(NFe3ServicoFisco)));
            fListaServicos.Add("cadconsultacadastronfe4", new KeyValuePair<string, Type>("CadConsultaCadastroNFe4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfeautorizacao4", new KeyValuePair<string, Type>("NFeAutorizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfeconsulta4", new KeyValuePair<string, Type>("NFeConsulta4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfeinutilizacao4", new KeyValuePair<string, Type>("NFeInutilizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nferetautorizacao4", new KeyValuePair<string, Type>("NFeRetAutorizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfestatusservico4", new KeyValuePair<string, Type>("NFeStatusServico4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nferecepcaoevento4", new KeyValuePair<string, Type>("NFeRecepcaoEvento4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfceautorizacao4", new KeyValuePair<string, Type>("NFCeAutorizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfceconsulta4", new KeyValuePair<string, Type>("NFCeConsulta4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfceinutilizacao4", new KeyValuePair<string, Type>("NFCeInutilizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfceretautorizacao4", new KeyValuePair<string, Type>("NFCeRetAutorizacao4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfcestatusservico4", new KeyValuePair<string, Type>("NFCeStatusServico4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfcerecepcaoevento4", new KeyValuePair<string, Type>("NFCeRecepcaoEvento4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfcerecepcaoepec4", new KeyValuePair<string, Type>("NFCeRecepcaoEPEC4", typeof(NFe4ServicoFisco)));
            fListaServicos.Add("nfcestatusservicoepec4", new KeyValuePair<string, Type>("NFCeStatusServicoEPEC4", typeof(NFe4ServicoFisco)));
            // These methods take only the URL as argument. The XML and other inputs reach them
            // through properties such as PXML, set in EvtComando's smarapd branch.
            fListaServicos.Add("wsentrada", new KeyValuePair<string, Type>("WSEntrada", typeof(SmaraPdServico)));
            fListaServicos.Add("wssaida", new KeyValuePair<string, Type>("WSSaida", typeof(SmaraPdServico)));
            fListaServicos.Add("wsutil", new KeyValuePair<string, Type>("WSUtil", typeof(SmaraPdServico)));
            fListaServicos.Add("wsconsultaratividades", new KeyValuePair<string, Type>("WSConsultarAtividades", typeof(SmaraPdServico)));
            fListaServicos.Add("wsentradacancelar", new KeyValuePair<string, Type>("WSEntradaCancelar", typeof(SmaraPdServico)));
            // Before calling these methods, EvtComando sets the Username and Password properties.
            // The entries on the following bru_ keys get no extra properties.
            fListaServicos.Add("abrasf_cancelarnfse", new KeyValuePair<string, Type>("CancelarNFSe", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_consultarloterps", new KeyValuePair<string, Type>("ConsultarLoteRps", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_substituirnfse", new KeyValuePair<string, Type>("SubstituirNfse", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_recepcionarloterpssincrono", new KeyValuePair<string, Type>("RecepcionarLoteRpsSincrono", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_recepcionarloterps", new KeyValuePair<string, Type>("RecepcionarLoteRps", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_gerarnfse", new KeyValuePair<string, Type>("GerarNfse", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_consultarnfseservicoprestado", new KeyValuePair<string, Type>("ConsultarNfseServicoPrestado", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("abrasf_consultarnfseporrps", new KeyValuePair<string, Type>("ConsultarNfsePorRps", typeof(NFSeAbrasfServico)));
            fListaServicos.Add("bru_abrasf_cancelarnfse", new KeyValuePair<string, Type>("CancelarNFSe", typeof(NFSeBauruAbrasfService)));
            fListaServicos.Add("bru_abrasf_gerarnfse", new KeyValuePair<string, Type>("GerarNfse", typeof(NFSeBauruAbrasfService)));
            fListaServicos.Add("bru_abrasf_consultarnfse", new KeyValuePair<string, Type>("ConsultarNFSe", typeof(NFSeBauruAbrasfService)));
            // The reinf entries receive the XML and the URL as arguments. The restreinf entries
            // take only the XML and read their endpoint from the UrlBase property.
            fListaServicos.Add("reinfenviarlote", new KeyValuePair<string, Type>("ReInfEnviarLote", typeof(ReInfServicoFisco)));
            fListaServicos.Add("reinfconsultarlote", new KeyValuePair<string, Type>("ReInfConsultarLote", typeof(ReInfServicoFisco)));
            fListaServicos.Add("restreinfenviarlote", new KeyValuePair<string, Type>("EnviarLote", typeof(ReinfRestServicoFisco)));
            fListaServicos.Add("restreinfconsultarlote", new KeyValuePair<string, Type>("ConsultarLote", typeof(ReinfRestServicoFisco)));
            fListaServicos.Add("restreinfconsultarrecibo", new KeyValuePair<string, Type>("ConsultarRecibo", typeof(ReinfRestServicoFisco)));           
            #endregion

            // Handlers are attached in the constructor, so they are in place before Ativar can
            // start the listener.
            serverTCP.EvtComando += ServerTCP_EvtComando;
            serverTCP.EvtTipo += ServerTCP_EvtTipo;
            serverTCP.EvtConnect += ServerTCP_EvtConnect;
            serverTCP.EvtDadosCapturados += ServerTCP_EvtDadosCapturados;
            serverTCP.EvtDisconnect += ServerTCP_EvtDisconnect;
            serverTCP.EvtErro += ServerTCP_EvtErro;
            serverTCP.EvtStart += ServerTCP_EvtStart;
            serverTCP.EvtStop += ServerTCP_EvtStop;
            serverTCP.EvtDados += ServerTCP_EvtDados;
        }

        /// <summary>
        /// Builds the reply for the certificate-loading commands: a CarregaCertificado root with
        /// one Certificado child holding subject, friendly name, thumbprint, validity window and
        /// CNPJ of the service's current certificate. Callers reach it only after a load returned
        /// non-null, and they catch anything it throws and turn it into an error message.
        /// </summary>
        private string GetDadosCertificado2XML(BaseServicosFiscoClass servico)
        {
            X509Certificate2 cert = servico.Certificado;
            XmlDocument doc = new XmlDocument();
            // Whitespace is preserved so that OuterXml returns the text nodes exactly as created.
            doc.PreserveWhitespace = true;
            // The declaration is appended before the root, so OuterXml begins with it.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlNode noResposta = doc.CreateElement("CarregaCertificado");
            doc.AppendChild(noResposta);
            XmlNode noRetCert = doc.CreateElement("Certificado");
            XmlNode no = doc.CreateElement("Subject");
            no.AppendChild(doc.CreateTextNode(cert.Subject));
            noRetCert.AppendChild(no);
            no = doc.CreateElement("FriendlyName");
            no.AppendChild(doc.CreateTextNode(cert.FriendlyName));
            noRetCert.AppendChild(no);
            no = doc.CreateElement("Thumbprint");
            no.AppendChild(doc.CreateTextNode(cert.Thumbprint));
            noRetCert.AppendChild(no);
            no = doc.CreateElement("ValidFrom");
            // Both dates use the invariant culture, so the separators and digits do not depend on
            // the server's regional settings.
            no.AppendChild(doc.CreateTextNode(cert.NotBefore.ToString("dd/MM/yyyy hh:mm:ss", CultureInfo.InvariantCulture)));
            noRetCert.AppendChild(no);
            no = doc.CreateElement("ValidUntil");
            no.AppendChild(doc.CreateTextNode(cert.NotAfter.ToString("dd/MM/yyyy hh:mm:ss", CultureInfo.InvariantCulture)));
            noRetCert.AppendChild(no);
            no = doc.CreateElement("CNPJ");
            // The CNPJ is obtained from the service rather than from cert, so the rule for
            // extracting it lives in GetCNPJCertificado.
            no.AppendChild(doc.CreateTextNode(servico.GetCNPJCertificado()));
            noRetCert.AppendChild(no);
            noResposta.AppendChild(noRetCert);
            // The whole document, declaration included, is returned as one string and later
            // wrapped by the caller.
            return doc.OuterXml;
        }

        /// <summary>
        /// Only logs the raw text received from a client. It changes no state, and interpreting the
        /// data is left to the other events.
        /// </summary>
        private void ServerTCP_EvtDados(object sender, ref object reg, TcpClient ob, string dados)
        {
            if (AtivarLog)
            {
                string ipO;
                // Without a registry, the IP is read from the socket and marked with an asterisk,
                // which shows in the log that the client had no EvsabexRegTCP yet.
                if (reg != null) ipO = (reg as EvsabexRegTCP).EnderecoIP;
                else ipO = ((IPEndPoint)ob.Client.RemoteEndPoint).Address.ToString() + " *";
                dados = Regex.Replace(dados, "(\u0001(asenhacertificado|password|senhahash)\u0004\u0002)[^\u0003]*", "$1****", RegexOptions.IgnoreCase);
                logApp.GravarLog("Cliente " + ipO + " dados capturados " + dados, TpSeverity.logSeverityInformation);
            }
        }

        /// <summary>
        /// Handles the client's choice of service family. It stores the lower-cased name in TipoWs
        /// and, for a recognised name, replaces ServWs with a fresh service object, dropping any
        /// certificate or settings held by the previous one. An unrecognised name leaves ServWs
        /// unchanged, and without a registry only logging happens.
        /// </summary>
        private void ServerTCP_EvtTipo(object sender, ref object reg, TcpClient ob, string tipo)
        {
            if (AtivarLog)
            {
                string ipO;
                if (reg != null) ipO = (reg as EvsabexRegTCP).EnderecoIP;
                else ipO = ((IPEndPoint)ob.Client.RemoteEndPoint).Address.ToString() + " *";
                logApp.GravarLog("Cliente " + ipO + " escolheu o tipo " + tipo, TpSeverity.logSeverityInformation);
            }

            // The service object is attached only to an existing registry, which EvtConnect
            // creates.
            if (reg != null)
            {
                // If tipo is null, ToLower throws here and the catch sends an error to the client
                // through EvtErro. The ToLower in the switch below is outside this try.
                try
                {
                    (reg as EvsabexRegTCP).TipoWs = tipo.ToLower();
                }
                catch (Exception ex)
                {
                    ServerTCP_EvtErro(sender, ref reg, ob, ex);
                }
                // Names are compared after ToLower, so the client may send them in any letter
                // case.
                switch (tipo.ToLower())
                {
                    case "nfe3":
                        (reg as EvsabexRegTCP).ServWs = new NFe3ServicoFisco();
                        break;
                    case "nfe4":
                        (reg as EvsabexRegTCP).ServWs = new NFe4ServicoFisco();
                        break;
                    // nfce4 uses the same class as nfe4. EvtComando later resets TipoWs from the
                    // service's own TipoServico, not from this name.
                    case "nfce4":
                        (reg as EvsabexRegTCP).ServWs = new NFe4ServicoFisco();
                        break;
                    case "cte":
                        (reg as EvsabexRegTCP).ServWs = new CTeServicoFisco();
                        break;
                    case "cte4":
                        (reg as EvsabexRegTCP).ServWs = new CTe4ServicoFisco();
                        break;
                    case "dfe":
                        (reg as EvsabexRegTCP).ServWs = new DFeServicoFisco();
                        break;
                    case "mdfe":
                        (reg as EvsabexRegTCP).ServWs = new MDFeServicoFisco();
                        break;
                    case "smarapd":
                        (reg as EvsabexRegTCP).ServWs = new SmaraPdServico();
                        break;
                    case "nfseabrasf":
                        (reg as EvsabexRegTCP).ServWs = new NFSeAbrasfServico();
                        break;
                    // This name is matched with its hyphens exactly as written.
                    case "nfse-bru-abrasf":
                        (reg as EvsabexRegTCP).ServWs = new NFSeBauruAbrasfService();
                        break;
                    case "esocial":
                        (reg as EvsabexRegTCP).ServWs = new ESocialServicoFisco();
                        break;
                    case "reinf":
                        (reg as EvsabexRegTCP).ServWs = new ReInfServicoFisco();
                        break;
                    case "reinfrest":
                        (reg as EvsabexRegTCP).ServWs = new ReinfRestServicoFisco();
                        break;
                }
            }
        }

        /// <summary>
        /// Logs listener shutdown when logging is on; no other state depends on it.
        /// </summary>
        private void ServerTCP_EvtStop(object sender)
        {
            if (AtivarLog)
            {
                logApp.GravarLog("Servidor TCP encerrado.", TpSeverity.logSeverityInformation);
            }
        }

        /// <summary>
        /// Logs listener start when logging is on; no other state depends on it.
        /// </summary>
        private void ServerTCP_EvtStart(object sender)
        {
            if (AtivarLog)
            {
                logApp.GravarLog("Servidor TCP Iniciado.", TpSeverity.logSeverityInformation);
            }
        }

        /// <summary>
        /// Central error path. It logs the message, then tries to send it to the client as an error
        /// XML. A failing write, for example on a closed socket, is swallowed so this handler
        /// itself does not throw. EvtTipo and EvtComando also call it directly.
        /// </summary>
        private void ServerTCP_EvtErro(object sender, ref object reg, TcpClient ob, Exception ex)
        {
            if (AtivarLog)
            {
                logApp.GravarLog("Ocorreu um erro: " + ex.Message, TpSeverity.logSeverityError);
            }
            try
            {
                // The exception message goes to the client as well as to the log.
                string msg = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Ocorreu um erro: " + ex.Message);
                NetworkStream st = ob.GetStream();
                // The frame markers surround the message so the client can find where a reply
                // begins and ends in the stream. Every reply written by this class uses the same
                // wrapping.
                Byte[] bytes = new UTF8Encoding().GetBytes(EvsabexTCPServer.InicioDado + msg + EvsabexTCPServer.FimDado);
                st.Write(bytes, 0, bytes.Length);
                st.Flush();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Only logs the disconnect. Neither the registry nor its service object is cleared here.
        /// With no registry, an empty IP is logged instead of one read from the socket.
        /// </summary>
        private void ServerTCP_EvtDisconnect(object sender, ref object reg, TcpClient ob)
        {
            if (AtivarLog)
            {
                string ipO = "";
                if (reg != null)
                {
                    ipO = (reg as EvsabexRegTCP).EnderecoIP;
                }
                logApp.GravarLog("Cliente " + ipO + " Disconectado", TpSeverity.logSeverityInformation);
            }
        }

        /// <summary>
        /// Stores one named parameter sent by the client in the connection's EvsabexRegTCP so later
        /// commands can read it. Names are case-insensitive and unknown names are ignored. A stored
        /// value stays across commands until the client sends that name again.
        /// </summary>
        private void ServerTCP_EvtDadosCapturados(object sender, ref object reg, TcpClient ob, string parametro, string valor)
        {
            if (AtivarLog)
            {
                string ipO = "";
                if (reg != null)
                {
                    ipO = (reg as EvsabexRegTCP).EnderecoIP;
                }
                // The null guard applies only to the log text. The switch below calls ToLower on
                // parametro directly.
                string parametroLog = (parametro ?? "").ToLower();
                // The same three names masked in EvtDados are masked here, compared after
                // lower-casing.
                bool valorSecreto = parametroLog == "asenhacertificado" || parametroLog == "password" || parametroLog == "senhahash";
                logApp.GravarLog("Dados Capturados " + ipO + " parametro:" + parametro + " valor:" + (valorSecreto ? "****" : valor), TpSeverity.logSeverityInformation);
            }

            if (reg != null)
            {
                EvsabexRegTCP regTCP = reg as EvsabexRegTCP;
                // One scratch variable serves every numeric parse below. Each TryParse overwrites
                // it, so no value carries over between cases.
                int iValor = 0;
                switch (parametro.ToLower())
                {
                    case "ans":
                        regTCP.NS = valor;
                        break;
                    case "cuf":
                        regTCP.CUF = valor;
                        break;
                    case "ccm":
                        regTCP.CCM = valor;
                        break;
                    // axml, aenvnfe and axmlparametro all write XMLParametro, which is the XML
                    // that every command actually sends. Whichever of them arrives last wins.
                    case "axml":
                        regTCP.XML = valor;
                        regTCP.XMLParametro = valor;
                        break;
                    case "axsd":
                        // The XSD name is resolved against the executable folder stored at connect
                        // time. Path.Combine returns valor unchanged if valor is already rooted.
                        regTCP.XSD = Path.Combine(regTCP.PathExe, valor);
                        break;
                    case "asenhacertificado":
                        regTCP.SenhaCertificado = valor;
                        break;
                    case "numeroprotocolofechamento":
                        regTCP.NumeroProtocoloFechamento = valor;
                        break;
                    case "urlws":
                        regTCP.URLWs = valor;
                        break;
                    case "codmun":
                        // Non-numeric CodMun, NumNfd and SerNfd fall back to 0.
                        if (!int.TryParse(valor, out iValor))
                            regTCP.CodMun = 0;
                        else
                            regTCP.CodMun = iValor;
                        break;
                    case "recibo":
                        regTCP.Recibo = valor;
                        break;
                    case "numnfd":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.NumNfd = 0;
                        else
                            regTCP.NumNfd = iValor;
                        break;
                    case "sernfd":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.SerNfd = 0;
                        else
                            regTCP.SerNfd = iValor;
                        break;
                    case "nfe_uf":
                        regTCP.NFe_UF = valor;
                        break;
                    case "aenvnfe":
                        regTCP.EnvNFe = valor;
                        regTCP.XMLParametro = valor;
                        break;
                    case "username":
                        regTCP.UserName = valor;
                        break;
                    case "password":
                        regTCP.PassWord = valor;
                        break;
                    // The parsed int is cast to Byte, so only 0 to 255 keep their value; for
                    // example, 258 becomes 2. EvtComando treats 2 as homologation and every other
                    // value as production.
                    case "ambiente":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.Ambiente = 0;
                        else
                            regTCP.Ambiente = (Byte)iValor;
                        break;
                    case "asubject":
                        regTCP.Subject = valor;
                        break;
                    case "senhahash":
                        regTCP.SenhaHash = valor;
                        break;
                    // AmbienteCT is parsed the same way. It only decides the environment for cte
                    // and cte4 services.
                    case "ambientect":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.AmbienteCT = 0;
                        else
                            regTCP.AmbienteCT = (Byte)iValor;
                        break;
                    case "nfsecidade":
                        regTCP.NFSeCidade = valor;
                        break;
                    case "versaodados":
                        regTCP.VersaoDados = valor;
                        break;
                    case "athumbprint":
                        regTCP.Thumbprint = valor;
                        break;
                    case "axmlparametro":
                        regTCP.XMLParametro = valor;
                        break;
                    // Only the exact text -1 turns local-machine certificate lookup on. Any other
                    // value, such as true or 1, turns it off.
                    case "acertificadolocalmachine":
                        regTCP.CertificadoLocalMachine = valor == "-1";
                        break;
                    // Unlike the fields above, the Tipo* inscription fields default to 1, not 0,
                    // when the value is not numeric.
                    case "tipoinscricaocontribuinte":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.TipoInscricaoContribuinte = 1;
                        else
                            regTCP.TipoInscricaoContribuinte = iValor;
                        break;
                    case "numeroinscricaocontribuinte":
                        regTCP.NumeroInscricaoContribuinte = valor;
                        break;
                    case "tipoinscricaotomador":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.TipoInscricaoTomador = 1;
                        else
                            regTCP.TipoInscricaoTomador = iValor;
                        break;
                    case "numeroinscricaotomador":
                        regTCP.NumeroInscricaoTomador = valor;
                        break;
                    case "tipoinscricaoadquirente":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.TipoInscricaoAdquirente = 1;
                        else
                            regTCP.TipoInscricaoAdquirente = iValor;
                        break;
                    case "numeroinscricaoadquirente":
                        regTCP.NumeroInscricaoAdquirente = valor;
                        break;
                    case "tipoinscricaoprodutor":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.TipoInscricaoProdutor = 1;
                        else
                            regTCP.TipoInscricaoProdutor = iValor;
                        break;
                    case "numeroinscricaoprodutor":
                        regTCP.NumeroInscricaoProdutor = valor;
                        break;
                    case "tipoinscricaoestabelecimento":
                        if (!int.TryParse(valor, out iValor))
                            regTCP.TipoInscricaoEstabelecimento = 1;
                        else
                            regTCP.TipoInscricaoEstabelecimento = iValor;
                        break;
                    case "numeroinscricaoestabelecimento":
                        regTCP.NumeroInscricaoEstabelecimento = valor;
                        break;
                    case "numeroinscricaoprestador":
                        regTCP.NumeroInscricaoPrestador = valor;
                        break;
                    case "urlbase":
                        regTCP.UrlBase = valor;
                        break;
                    case "tiporegistro":
                        regTCP.TipoRegistro = valor;
                        break;
                    case "protocololote":
                        regTCP.ProtocoloLote = valor;
                        break;
                    case "periodoapuracao":
                        regTCP.PeriodoApuracao = valor;
                        break;
                    case "dataapuracao":
                        regTCP.DataApuracao = valor;
                        break;
                    case "cpfbeneficiario":
                        regTCP.CpfBeneficiario = valor;
                        break;
                    case "cnpjprestador":
                        regTCP.CnpjPrestador = valor;
                        break;
                    case "cnpjbeneficiario":
                        regTCP.CnpjBeneficiario = valor;
                        break;
                    case "cnpjfontepagadora":
                        regTCP.CnpjFontePagadora = valor;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the per-client registry on first connect and hands it back through the ref
        /// parameter, so the caller's variable now holds it. A reg that already exists is kept as
        /// it is.
        /// </summary>
        private void ServerTCP_EvtConnect(object sender, ref object reg, TcpClient ob)
        {
            if (reg == null)
            {
                // The remote IP is captured once here and reused by every later log line for this
                // client.
                reg = new EvsabexRegTCP();
                (reg as EvsabexRegTCP).EnderecoIP = ((IPEndPoint)ob.Client.RemoteEndPoint).Address.ToString();
                (reg as EvsabexRegTCP).PathExe = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase).Replace("file:\\", "").Replace("file:", "");
            }

            // Logging runs after creation, so the IP is always available on this line.
            if (AtivarLog)
            {
                string ipO = "";
                if (reg != null)
                {
                    ipO = (reg as EvsabexRegTCP).EnderecoIP;
                }
                logApp.GravarLog("IP " + ipO + " Conectado!", TpSeverity.logSeverityInformation);
            }
        }

        /// <summary>
        /// Runs one command against the connection's service object, using parameters stored
        /// earlier by EvtDadosCapturados, and writes the reply framed by InicioDado and FimDado.
        /// Certificate, signing, validation and version commands are handled inline. Every other
        /// table entry is dispatched by reflection to the method named in fListaServicos. Without a
        /// registry, only logging happens and the client gets no reply.
        /// </summary>
        private void ServerTCP_EvtComando(object sender, ref object reg, TcpClient ob, string comando)
        {
            // Alias names are rewritten to their table names before logging and lookup. The
            // comparison is on lower case, so nferecepcaoeventoan in any letter case becomes
            // DFeRecepcaoEvento, which also becomes the key for the URL lookup below.
            if (comando.ToLower() == "nferecepcaoeventoan") comando = "DFeRecepcaoEvento";
            if (comando.ToLower() == "nferecepcaoeventoan4") comando = "DFeRecepcaoEvento4";
            if (comando.ToLower() == "nfsepdrenvio") comando = "WSEntrada";
            if (comando.ToLower() == "nfsepdrurlnfd") comando = "WSUtil";
            if (comando.ToLower() == "nfsepdrretorno") comando = "WSSaida";
            if (comando.ToLower() == "nfsepdrcancela") comando = "WSEntradaCancelar";
            if (comando.ToLower() == "nfsepdratividade") comando = "WSConsultarAtividades";

            if (AtivarLog)
            {
                string ipO = "";
                if (reg != null)
                {
                    ipO = (reg as EvsabexRegTCP).EnderecoIP;
                }
                else
                    ipO = ((IPEndPoint)ob.Client.RemoteEndPoint).Address.ToString() + " *";

                logApp.GravarLog("Cliente " + ipO + " executou o comando " + comando, TpSeverity.logSeverityInformation);
            }
            // Everything below needs the registry created in EvtConnect.
            if (reg != null)
            {
                EvsabexRegTCP regTCP = reg as EvsabexRegTCP;
                // retorno starts empty and is what gets framed and sent, so a path that never
                // assigns it sends an empty frame.
                string retorno = "";
                Boolean sucesso = false;
                XmlNode assinado = null;
                PropertyInfo prop;
                MethodInfo met;
                // The stream belongs to the TcpClient and is not disposed here. Replies are
                // written to it and then flushed.
                NetworkStream st = ob.GetStream();
                UTF8Encoding encoding = new UTF8Encoding();
                Byte[] buff;
                KeyValuePair<string, Type> itemServico;
                // The lookup uses the lower-cased command. A miss goes to the else branch at the
                // end, which answers that the command does not exist.
                if (fListaServicos.TryGetValue(comando.ToLower(), out itemServico))
                {
                    // A connection that never chose a tipo gets a service of the table's type for
                    // this command. A service set earlier by EvtTipo or by a previous command is
                    // reused, along with any state it holds.
                    if (regTCP.ServWs == null)
                        regTCP.ServWs = Activator.CreateInstance(itemServico.Value);

                    // Certificate settings are copied from the registry on every command, so the
                    // latest athumbprint, asenhacertificado and acertificadolocalmachine values
                    // apply. The as-cast yields null for a ServWs that is not a
                    // BaseServicosFiscoClass, and the next line then throws into the outer catch.
                    BaseServicosFiscoClass servico = regTCP.ServWs as BaseServicosFiscoClass;
                    servico.CertificadoMaquina = regTCP.CertificadoLocalMachine;
                    servico.CertificadoThumbPrint = regTCP.Thumbprint;
                    servico.SenhaCertificado = regTCP.SenhaCertificado;

                    // ufnfe picks the per-state entry of the URL table in the default branch. Some
                    // service families replace it in the TipoServico switch there.
                    String ufnfe = regTCP.NFe_UF;
                    // Any exception in this try, including a failed write, ends in the catch that
                    // answers with an error frame and calls EvtErro.
                    try
                    {
                        string resposta;
                        string dadoAssinado;
                        switch (comando.ToLower())
                        {
                            case "carregarcertificado":
                                if (AtivarLog)
                                {
                                    logApp.GravarLog("Carregando o Certificado com o ThumbPrint <" + regTCP.Thumbprint + ">!", TpSeverity.logSeverityInformation);
                                }
                                // The first attempt passes the subject and the thumbprint as sent.
                                // A null result counts as failure.
                                sucesso = servico.CarregarCertificado(regTCP.Subject, regTCP.Thumbprint) != null;
                                if (!sucesso)
                                {
                                    if (AtivarLog)
                                    {
                                        logApp.GravarLog("Tentando Carregando o Certificado com o ThumbPrint <" + regTCP.Thumbprint + "> Lowercase!", TpSeverity.logSeverityInformation);
                                    }
                                    // The second attempt lower-cases the thumbprint. If Thumbprint
                                    // is null, ToLower throws and the outer catch answers with an
                                    // error.
                                    sucesso = servico.CarregarCertificado(regTCP.Subject, regTCP.Thumbprint.ToLower()) != null;
                                }
                                if (sucesso)
                                {
                                    if (AtivarLog)
                                    {
                                        logApp.GravarLog("Certificado Encontrado, Carregando dados do certificado!", TpSeverity.logSeverityInformation);
                                    }
                                    try
                                    {
                                        // Building the XML can still throw after a successful
                                        // load. The catch below appends the inner exception's
                                        // message so the client sees the underlying cause.
                                        resposta = GetDadosCertificado2XML(servico);
                                        if (AtivarLog)
                                        {
                                            logApp.GravarLog("Certificado Carregado com sucesso!", TpSeverity.logSeverityInformation);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string msgEx = ex.Message;
                                        if (ex.InnerException != null)
                                        {
                                            msgEx += " - " + ex.InnerException.Message;
                                        }
                                        resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar. Erro:" + msgEx);
                                    }
                                }
                                else
                                {
                                    if (AtivarLog)
                                    {
                                        logApp.GravarLog("Não Foi possível carregar o certificado!", TpSeverity.logSeverityInformation);
                                    }
                                    // A failed load produces an error message rather than an
                                    // exception, so the reply is still sent.
                                    resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar");
                                }
                                retorno = resposta;
                                break;
                            // Follows the same pattern as carregarcertificado, with a single
                            // lookup by subject. The error text omits the inner exception.
                            case "carregacertificadobysubject":
                                sucesso = servico.CarregaCertificadoBySubject(regTCP.Subject) != null;
                                if (sucesso)
                                {
                                    try
                                    {
                                        resposta = GetDadosCertificado2XML(servico);
                                    }
                                    catch (Exception ex)
                                    {
                                        resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar. Erro:" + ex.Message);
                                    }
                                }
                                else
                                    resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar");
                                retorno = resposta;
                                break;
                            // Same as the subject variant, but the lookup uses only the thumbprint
                            // and is not retried in lower case.
                            case "carregacertificadobythumbprint":
                                sucesso = servico.CarregaCertificadoByThumbPrint(regTCP.Thumbprint) != null;
                                if (sucesso)
                                {
                                    try
                                    {
                                        resposta = GetDadosCertificado2XML(servico);
                                    }
                                    catch (Exception ex)
                                    {
                                        resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar. Erro:" + ex.Message);
                                    }
                                }
                                else
                                    resposta = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Problemas ao carregar");
                                retorno = resposta;
                                break;
                            // The signing commands pass XMLParametro. A null result is the only
                            // failure they check for, and any exception goes to the outer catch.
                            case "assinardado":
                                dadoAssinado = servico.AssinarDado(regTCP.XMLParametro);
                                if (dadoAssinado == null)
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Assinar dado");
                                else
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, dadoAssinado);
                                break;
                            case "assinarxml":
                                // On success the reply carries the signed node's OuterXml inside
                                // an informational message.
                                assinado = servico.AssinarXML(regTCP.XMLParametro);
                                if (assinado == null)
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Assinar");
                                else
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, assinado.OuterXml);
                                break;
                            case "assinarxml256":
                                assinado = servico.AssinarXML256(regTCP.XMLParametro);
                                if (assinado == null)
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Assinar");
                                else
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, assinado.OuterXml);
                                break;
                            case "assinarxml256semuri":
                                // Same handling as the two commands above; only the service method
                                // differs.
                                assinado = servico.AssinarXML256SemURI(regTCP.XMLParametro);
                                if (assinado == null)
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Assinar");
                                else
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, assinado.OuterXml);
                                break;
                            // XSD and NS come from the axsd and ans parameters. On failure, the
                            // service's ListaErros entries are joined with " | " into one message.
                            case "validarxml":
                                sucesso = servico.ValidarXML(regTCP.XMLParametro, regTCP.XSD, regTCP.NS);
                                if (sucesso)
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, "XML Validado com Sucesso");
                                else
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Validar:" + String.Join(" | ", servico.ListaErros.ToArray()));
                                break;
                            case "verificaassinatura":
                                // retorno is passed by ref and receives the verified XML on
                                // success. It is kept in SignedXML before being wrapped for the
                                // reply.
                                sucesso = servico.VerificaAssinatura(regTCP.XMLParametro, ref retorno);
                                if (sucesso)
                                {
                                    regTCP.SignedXML = retorno;
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, regTCP.SignedXML);
                                }
                                else
                                {
                                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Erro ao Verificar Assinatura");
                                }
                                break;
                            case "getcnpjcertificado":
                                // The CNPJ string is sent as received from the service, with no
                                // check for empty.
                                resposta = servico.GetCNPJCertificado();
                                retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, resposta);
                                break;
                            case "listarcertificados":
                                // The XmlNode variable assinado is reused here for the certificate
                                // list, and its OuterXml becomes the reply.
                                assinado = servico.ListarCertificados();
                                retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, assinado.OuterXml);
                                break;
                            // This calls the service's Versao, not the static Versao of this
                            // class.
                            case "versao":
                                retorno = servico.Versao();
                                retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, retorno);
                                break;
                            case "recarregaambiente":
                                // The text returned by RecarregaAmbiente becomes the reply
                                // message.
                                retorno = servico.RecarregaAmbiente();
                                retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, retorno);
                                break;
                            // Every other table entry reaches this branch.
                            default:
                                #region Metodos para o WS 
                                // If the reused service is of a different class than this command
                                // needs, it is replaced and the certificate settings are copied
                                // again. For example, a connection that chose nfe4 and then sends
                                // cterecepcao4 gets a new CTe4ServicoFisco, so state held only by
                                // the old object is lost.
                                if (regTCP.ServWs.GetType() != itemServico.Value)
                                {
                                    regTCP.ServWs = Activator.CreateInstance(itemServico.Value);

                                    servico = regTCP.ServWs as BaseServicosFiscoClass;
                                    servico.CertificadoMaquina = regTCP.CertificadoLocalMachine;
                                    servico.CertificadoThumbPrint = regTCP.Thumbprint;
                                    servico.SenhaCertificado = regTCP.SenhaCertificado;
                                }
                                // TipoWs is reset from the service's own TipoServico, overriding
                                // what EvtTipo stored, and it selects the argument set used for
                                // the call below. DFe, eSocial and both ReInf families look up the
                                // URL under AN. SmaraPd and Bauru use NFSeCidade, and the other
                                // families keep NFe_UF.
                                switch (servico.TipoServico)
                                {
                                    case FuncoesUtils.TpFiscoServico.tpFiCTe:
                                        regTCP.TipoWs = "cte";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiCTe4:
                                        regTCP.TipoWs = "cte4";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFe3:
                                        regTCP.TipoWs = "nfe3";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFe4:
                                        regTCP.TipoWs = "nfe4";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFCe4:
                                        regTCP.TipoWs = "nfce4";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiMDFe:
                                        regTCP.TipoWs = "mdfe";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiDFe:
                                        regTCP.TipoWs = "dfe";
                                        ufnfe = "AN";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiESocial:
                                        regTCP.TipoWs = "esocial";
                                        ufnfe = "AN";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiReInf:
                                        regTCP.TipoWs = "reinf";
                                        ufnfe = "AN";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiReInfRest:
                                        regTCP.TipoWs = "reinfrest";
                                        ufnfe = "AN";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFSe:
                                        regTCP.TipoWs = "smarapd";
                                        ufnfe = regTCP.NFSeCidade;
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFSeAbrasf:
                                        // nfseabrasf keeps ufnfe as NFe_UF, unlike the other two
                                        // NFSe families, which use the city.
                                        regTCP.TipoWs = "nfseabrasf";
                                        break;
                                    case FuncoesUtils.TpFiscoServico.tpFiNFSeBauruAbrasf:
                                        regTCP.TipoWs = "nfse-bru-abrasf";
                                        ufnfe = regTCP.NFSeCidade;
                                        break;
                                }
                                // Ambiente 2 means homologation. Any other value, including the 0
                                // left by a non-numeric parameter, means production.
                                if (regTCP.Ambiente == 2)
                                {
                                    servico.TipoAmbiente = FuncoesUtils.TpAmbFisco.tpAmbHomologacao;
                                }
                                else
                                {
                                    servico.TipoAmbiente = FuncoesUtils.TpAmbFisco.tpAmbProducao;
                                }

                                // For cte and cte4, AmbienteCT replaces the choice just made, so
                                // Ambiente has no effect on them.
                                if (regTCP.TipoWs == "cte" || regTCP.TipoWs == "cte4")
                                {
                                    if (regTCP.AmbienteCT == 2)
                                    {
                                        servico.TipoAmbiente = FuncoesUtils.TpAmbFisco.tpAmbHomologacao;
                                    }
                                    else
                                    {
                                        servico.TipoAmbiente = FuncoesUtils.TpAmbFisco.tpAmbProducao;
                                    }
                                }
                                // The URL lookup takes the UrlWS entry whose key equals the
                                // upper-cased command, then inside it the entry keyed by ufnfe;
                                // for example, nfeconsulta4 with NFe_UF SP reads the NFECONSULTA4
                                // entry and within it SP. If either key is missing, First throws
                                // and URLWs becomes empty. This always replaces any urlws value
                                // the client sent.
                                try
                                {
                                    regTCP.URLWs = servico.UrlWS.Where(ws => ws.Key == comando.ToUpper()).First().Value.Where(ws2 => ws2.Key == ufnfe).First().Value;
                                }
                                catch (Exception)
                                {
                                    regTCP.URLWs = "";
                                }
                                // GetMethod finds the method by name on the concrete type. A
                                // missing name yields null, and the Invoke below then fails inside
                                // its own try. More than one public overload makes GetMethod throw
                                // into the outer catch.
                                met = servico.GetType().GetMethod(itemServico.Key);

                                // Each family gets its own properties and argument list. Invoke
                                // wraps a failure inside the called method in a
                                // TargetInvocationException, so each catch appends the
                                // InnerException message to show the real cause.
                                switch (regTCP.TipoWs)
                                {
                                    case "nfe3":
                                    case "mdfe":
                                    case "cte":
                                    case "dfe":
                                        // CUF and VersaoDados are set by reflection, so these four
                                        // service classes need public settable properties with
                                        // those exact names. A missing property makes prop null,
                                        // and SetValue then throws into the outer catch.
                                        prop = servico.GetType().GetProperty("CUF");
                                        prop.SetValue(servico, regTCP.CUF);
                                        prop = servico.GetType().GetProperty("VersaoDados");
                                        prop.SetValue(servico, regTCP.VersaoDados);
                                        try
                                        {
                                            // The method receives the XML and the URL and must
                                            // return a string; a different result type makes the
                                            // cast throw inside this try.
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro, regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            // The error text includes the URL used, which helps
                                            // tell an empty URL from a failed table lookup.
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    // These families get no extra properties, only the XML and the
                                    // URL.
                                    case "nfe4":
                                    case "cte4":
                                    case "nfce4":
                                    case "esocial":
                                        try
                                        {
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro, regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    case "reinf":
                                        // SetValue does not convert between numeric types, so the
                                        // byte cast must match the property's declared type.
                                        prop = servico.GetType().GetProperty("TipoInscricaoContribuinte");
                                        prop.SetValue(servico, (byte)regTCP.TipoInscricaoContribuinte);
                                        prop = servico.GetType().GetProperty("NumeroInscricaoContribuinte");
                                        prop.SetValue(servico, regTCP.NumeroInscricaoContribuinte);
                                        prop = servico.GetType().GetProperty("NumeroProtocoloFechamento");
                                        prop.SetValue(servico, regTCP.NumeroProtocoloFechamento);
                                        try
                                        {
                                            // The ReInf call takes the same XML and URL arguments
                                            // as the families above.
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro, regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    case "reinfrest":
                                        // A UrlBase sent by the client wins; when it is empty, the
                                        // URL found in the table is used.
                                        prop = servico.GetType().GetProperty("UrlBase");
                                        if (!regTCP.UrlBase.Equals(""))
                                            prop.SetValue(servico, regTCP.UrlBase);
                                        else
                                            prop.SetValue(servico, regTCP.URLWs);

                                        // Each optional string is copied only when non-empty. A
                                        // parameter later sent as empty therefore leaves the
                                        // service's earlier value in place on a reused service
                                        // object.
                                        if (!regTCP.ProtocoloLote.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("ProtocoloLote");
                                            prop.SetValue(servico, regTCP.ProtocoloLote);
                                        }

                                        if (!regTCP.PeriodoApuracao.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("PeriodoApuracao");
                                            prop.SetValue(servico, regTCP.PeriodoApuracao);
                                        }

                                        if (!regTCP.DataApuracao.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("DataApuracao");
                                            prop.SetValue(servico, regTCP.DataApuracao);
                                        }

                                        if (!regTCP.CpfBeneficiario.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("CpfBeneficiario");
                                            prop.SetValue(servico, regTCP.CpfBeneficiario);
                                        }

                                        if (!regTCP.CnpjPrestador.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("CnpjPrestador");
                                            prop.SetValue(servico, regTCP.CnpjPrestador);
                                        }

                                        if (!regTCP.CnpjBeneficiario.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("CnpjBeneficiario");
                                            prop.SetValue(servico, regTCP.CnpjBeneficiario);
                                        }

                                        if (!regTCP.CnpjFontePagadora.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("CnpjFontePagadora");
                                            prop.SetValue(servico, regTCP.CnpjFontePagadora);
                                        }

                                        if (!regTCP.NumeroInscricaoContribuinte.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoContribuinte");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoContribuinte);
                                        }

                                        if (!regTCP.NumeroInscricaoEstabelecimento.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoEstabelecimento");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoEstabelecimento);
                                        }

                                        if (!regTCP.NumeroInscricaoPrestador.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoPrestador");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoPrestador);
                                        }

                                        if (!regTCP.NumeroInscricaoTomador.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoTomador");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoTomador);
                                        }

                                        if (!regTCP.NumeroInscricaoAdquirente.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoAdquirente");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoAdquirente);
                                        }

                                        if (!regTCP.NumeroInscricaoProdutor.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("NumeroInscricaoProdutor");
                                            prop.SetValue(servico, regTCP.NumeroInscricaoProdutor);
                                        }

                                        if (!regTCP.TipoRegistro.Equals(""))
                                        {
                                            prop = servico.GetType().GetProperty("TipoRegistro");
                                            prop.SetValue(servico, regTCP.TipoRegistro);
                                        }

                                        // Tipo* values are passed as int and only when non-zero.
                                        // Since failed parsing sets them to 1, they are copied
                                        // unless a zero value was stored.
                                        if (regTCP.TipoInscricaoContribuinte != 0)
                                        {
                                            prop = servico.GetType().GetProperty("TipoInscricaoContribuinte");
                                            prop.SetValue(servico, regTCP.TipoInscricaoContribuinte);
                                        }

                                        if (regTCP.TipoInscricaoTomador != 0)
                                        {
                                            prop = servico.GetType().GetProperty("TipoInscricaoTomador");
                                            prop.SetValue(servico, regTCP.TipoInscricaoTomador);
                                        }

                                        if (regTCP.TipoInscricaoAdquirente != 0)
                                        {
                                            prop = servico.GetType().GetProperty("TipoInscricaoAdquirente");
                                            prop.SetValue(servico, regTCP.TipoInscricaoAdquirente);
                                        }

                                        if (regTCP.TipoInscricaoProdutor != 0)
                                        {
                                            prop = servico.GetType().GetProperty("TipoInscricaoProdutor");
                                            prop.SetValue(servico, regTCP.TipoInscricaoProdutor);
                                        }

                                        if (regTCP.TipoInscricaoEstabelecimento != 0)
                                        {
                                            prop = servico.GetType().GetProperty("TipoInscricaoEstabelecimento");
                                            prop.SetValue(servico, regTCP.TipoInscricaoEstabelecimento);
                                        }

                                        try
                                        {
                                            // REST methods receive only the XML, and their
                                            // endpoint comes from UrlBase above.
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    case "nfseabrasf":
                                        // The values come from the username and password
                                        // parameters. The service properties are named Username
                                        // and Password, spelled differently from the registry's
                                        // UserName and PassWord.
                                        prop = servico.GetType().GetProperty("Username");
                                        prop.SetValue(servico, regTCP.UserName);
                                        prop = servico.GetType().GetProperty("Password");
                                        prop.SetValue(servico, regTCP.PassWord);
                                        try
                                        {
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro, regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    // No extra properties are set. Because ufnfe was set to
                                    // NFSeCidade, the URL is chosen per city.
                                    case "nfse-bru-abrasf":
                                        try
                                        {
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.XMLParametro, regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                    // SmaraPd reads everything except the URL from properties: the
                                    // XML through PXML, the municipal registration from ccm, and
                                    // the numeric fields parsed earlier.
                                    case "smarapd":
                                        prop = servico.GetType().GetProperty("CodMunicipio");
                                        prop.SetValue(servico, regTCP.CodMun);
                                        prop = servico.GetType().GetProperty("NumeroNfd");
                                        prop.SetValue(servico, regTCP.NumNfd);
                                        prop = servico.GetType().GetProperty("SerieNfd");
                                        prop.SetValue(servico, regTCP.SerNfd);
                                        prop = servico.GetType().GetProperty("UserName");
                                        prop.SetValue(servico, regTCP.UserName);
                                        prop = servico.GetType().GetProperty("SenhaHash");
                                        prop.SetValue(servico, regTCP.SenhaHash);
                                        prop = servico.GetType().GetProperty("PXML");
                                        prop.SetValue(servico, regTCP.XMLParametro);
                                        prop = servico.GetType().GetProperty("InscrMunicipal");
                                        prop.SetValue(servico, regTCP.CCM);
                                        prop = servico.GetType().GetProperty("Recibo");
                                        prop.SetValue(servico, regTCP.Recibo);
                                        try
                                        {

                                            // The URL is the only argument.
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpInforme, (string)met.Invoke(servico, new object[] { regTCP.URLWs }));
                                        }
                                        catch (Exception ex)
                                        {
                                            string msgEx = ex.Message;
                                            if (ex.InnerException != null)
                                                msgEx += " Excecao Interna: " + ex.InnerException.Message;
                                            msgEx += " URL do Ws: " + regTCP.URLWs;
                                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + msgEx);
                                        }
                                        break;
                                }

                                #endregion
                                break;
                        }


                        // Reached after every inline or reflected command, whether retorno holds a
                        // result or an error message. If TipoWs matches none of the cases above,
                        // retorno is still empty and the client receives an empty frame.
                        buff = encoding.GetBytes(EvsabexTCPServer.InicioDado + retorno + EvsabexTCPServer.FimDado);
                        st.Write(buff, 0, buff.Length);
                        st.Flush();

                    }
                    catch (Exception ex)
                    {
                        // The error frame is attempted first. If the stream is unusable, that
                        // write failure is ignored.
                        try
                        {
                            retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:" + ex.Message);
                            buff = encoding.GetBytes(EvsabexTCPServer.InicioDado + retorno + EvsabexTCPServer.FimDado);
                            st.Write(buff, 0, buff.Length);
                            st.Flush();
                        }
                        catch (Exception) { }
                        // EvtErro then logs the exception and tries to write its own error frame
                        // as well.
                        ServerTCP_EvtErro(sender, ref reg, ob, ex);
                    }
                }
                else
                {
                    // Unknown commands still get a framed error reply, so the client is not left
                    // waiting.
                    retorno = FuncoesUtils.MontaMensagemXML(FuncoesUtils.TpMensagemXML.tpErro, "Metodo:" + comando + " Erro:Comando não existe");
                    buff = encoding.GetBytes(EvsabexTCPServer.InicioDado + retorno + EvsabexTCPServer.FimDado);
                    st.Write(buff, 0, buff.Length);
                    st.Flush();
                }
            }
        }

        /// <summary>
        /// Starts or stops the listener only when the value changes, so setting true twice calls
        /// Iniciar once. fAtivar is updated after the call, so if Iniciar or Parar throws, the flag
        /// keeps its old value.
        /// </summary>
        public bool Ativar
        {
            get
            {
                return fAtivar;
            }
            set
            {
                if (value != fAtivar)
                {
                    if (value)
                        serverTCP.Iniciar();
                    else
                        serverTCP.Parar();

                    fAtivar = value;
                }
            }
        }

        /// <summary>
        /// Read at each event, so changing it affects later events at once. It does not start or
        /// stop anything.
        /// </summary>
        public bool AtivarLog
        {
            get
            {
                return fAtivarLog;
            }
            set
            {
                fAtivarLog = value;
            }
        }

        /// <summary>
        /// Reports the Ativar flag, not the state of any client socket.
        /// </summary>
        public bool Connected()
        {
            return Ativar;
        }

        /// <summary>
        /// Starts the listener if it is not already started. Stopping is done by setting Ativar to
        /// false.
        /// </summary>
        public void Connect()
        {
            if (!Connected())
                Ativar = true;
        }

        /// <summary>
        /// Static and independent of any service's Versao, which is what the versao command
        /// returns. It always returns the same fixed string.
        /// </summary>
        public static string Versao()
        {
            return "2024-02-01";
        }
    }
}
