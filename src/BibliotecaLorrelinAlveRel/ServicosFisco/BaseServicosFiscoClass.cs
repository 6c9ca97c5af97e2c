/*
 * Holds the shared machinery for fiscal web-service clients. It picks a signing certificate from
 * the Windows certificate store, signs strings and XML with it, validates XML against an XSD file,
 * and keeps two endpoint-URL tables, one per environment. Construction fills both tables, each a
 * map from service name to region key to URL, from text files beside the assembly or from a
 * built-in list, and UrlWS returns one of them according to TipoAmbiente. The Certificado getter
 * loads the certificate lazily by thumbprint and, when SenhaCertificado is set, also prepares a
 * password-bearing RSA provider in fRSA, which AssinarXML prefers. Setting CertificadoThumbPrint,
 * changing CertificadoMaquina or calling RecarregaAmbiente drops both cached keys, so the next
 * read looks them up again.
 */
using BibliotecaLorrelinAlveRel.Common;
using BibliotecaLorrelinAlveRel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;


namespace BibliotecaLorrelinAlveRel.ServicosFisco
{
    /// <summary>
    /// The class is abstract but declares no abstract members, so a subclass inherits all
    /// certificate, signing, validation and URL logic unchanged. ListaServicos stays empty unless
    /// code outside this class adds to the dictionary it returns.
    /// </summary>
    public abstract class BaseServicosFiscoClass
    {
        /// <summary>
        /// Backing field for TipoAmbiente. UrlWS reads it on every access, so switching
        /// environments takes effect at once without reloading any URLs.
        /// </summary>
        private FuncoesUtils.TpAmbFisco fTipoAmbiente;
        /// <summary>
        /// Thumbprint exactly as the caller gave it, not normalized. The Certificado getter passes
        /// it to CarregaCertificadoByThumbPrint. The CarregaCertificado methods overwrite it
        /// directly without clearing the cached certificate.
        /// </summary>
        private string fCertificadoThumbPrint;
        /// <summary>
        /// Cached certificate. Null means the next Certificado read searches the store again. A
        /// failed lookup also leaves it null, so every read after a miss retries the store.
        /// </summary>
        private X509Certificate2 fCertificado;
        /// <summary>
        /// Homologation URL table, keyed first by service name and then by region key, e.g.
        /// fUrlWSHom["NFESTATUSSERVICO2"]["SP"]. The same dictionary object is kept for the life of
        /// the instance; reloads only clear and refill its contents.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> fUrlWSHom;
        /// <summary>
        /// Production counterpart of fUrlWSHom, with the same two-level shape and the same object
        /// reuse across reloads.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> fUrlWSPro;
        /// <summary>
        /// Schema-validation messages, each prefixed with Erro or Aviso by ValidationCallBack.
        /// ValidarXML clears the list before reading and decides its result by whether the list is
        /// still empty.
        /// </summary>
        private List<string> fListaErros;
        /// <summary>
        /// True selects the LocalMachine personal store and false the CurrentUser one. This applies
        /// both to certificate lookup in BuscaCertificado and to ListarCertificados.
        /// </summary>
        private bool fCertificadoMaquina;
        /// <summary>
        /// Map from method name to Type that ExisteMetodo consults. It is created empty, and
        /// nothing in this class adds to it.
        /// </summary>
        private Dictionary<string, Type> fListaServicos;
        /// <summary>
        /// CSP-backed RSA provider opened on the certificate's key container with SenhaCertificado
        /// as key password. Only AssinarXML uses it, and only when it is non-null.
        /// </summary>
        private RSACryptoServiceProvider fRSA;

        /// <summary>
        /// Fields are initialised before CarregarWsUrls runs, because that method clears and
        /// refills the two URL dictionaries and would throw on null ones. Every new instance
        /// therefore re-reads both URL files from disk.
        /// </summary>
        public BaseServicosFiscoClass()
        {
            fListaErros = new List<string>();
            fListaServicos = new Dictionary<string, Type>();
            fCertificadoMaquina = false;
            fRSA = null;
            fCertificado = null;
            // Set here, but nothing in this class reads it.
            TipoServico = FuncoesUtils.TpFiscoServico.tpFiBase;
            // Defaults to homologation, so UrlWS returns the homologation table until the caller
            // sets production.
            TipoAmbiente = FuncoesUtils.TpAmbFisco.tpAmbHomologacao;
            fUrlWSHom = new Dictionary<string, Dictionary<string, string>>();
            fUrlWSPro = new Dictionary<string, Dictionary<string, string>>();
            CarregarWsUrls();
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so whatever a caller adds to it is what
        /// ExisteMetodo later finds.
        /// </summary>
        public Dictionary<string, Type> ListaServicos
        {
            get { return fListaServicos; }
        }

        public FuncoesUtils.TpFiscoServico TipoServico { get; set; }

        public FuncoesUtils.TpAmbFisco TipoAmbiente
        {
            get { return fTipoAmbiente; }
            set { fTipoAmbiente = value; }
        }

        /// <summary>
        /// Chooses the table on every read. Only tpAmbProducao gives the production table; any
        /// other TipoAmbiente value gives homologation. A reference kept from an earlier read sees
        /// later reloads, because the objects are reused, but it does not follow a later
        /// environment switch.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> UrlWS
        {
            get
            {
                if (TipoAmbiente == FuncoesUtils.TpAmbFisco.tpAmbProducao)
                    return fUrlWSPro;
                else
                    return fUrlWSHom;
            }
        }

        ///<summary>
        /// Thumbprint do certificado digital a ser utilizado
        ///</summary>
        public string CertificadoThumbPrint
        {
            get { return fCertificadoThumbPrint; }
            // Any assignment, even of the same value, drops both cached keys. The next Certificado
            // read then searches the store again and rebuilds fRSA if a password is set.
            set
            {
                fCertificadoThumbPrint = value;
                fCertificado = null;
                fRSA = null;
            }
        }

        ///<summary>
        /// Certificado digital A1 ou A3 a ser utilizado no SignedXml
        ///</summary>
        public X509Certificate2 Certificado
        {
            get
            {
                // The store is searched only when the cache is empty. If no matching certificate
                // exists, the getter returns null and leaves the cache empty.
                if (fCertificado == null)
                    fCertificado = CarregaCertificadoByThumbPrint(fCertificadoThumbPrint);
                // The password provider is built once per cached certificate. With a null
                // certificate PrepararCertificadoA3 returns null, so fRSA stays null and the next
                // read tries again. Changing only SenhaCertificado does not rebuild an fRSA that
                // already exists.
                if (SenhaCertificado != null && SenhaCertificado != "" &&
                        fRSA == null)
                {
                    fRSA = PrepararCertificadoA3(fCertificado);
                }
                return fCertificado;
            }
        }

        public List<string> ListaErros
        {
            get { return fListaErros; }
        }

        public bool CertificadoMaquina
        {
            get { return fCertificadoMaquina; }
            set
            {
                // Caches are cleared only on an actual change, because the certificate must then
                // come from the other store. Assigning the current value keeps them.
                if (fCertificadoMaquina != value)
                {
                    fCertificadoMaquina = value;
                    fCertificado = null;
                    fRSA = null;
                }
            }
        }

        /// <summary>
        /// Key-container password. When it is null or empty, no CSP provider is prepared, and
        /// AssinarXML signs with the certificate's own PrivateKey.
        /// </summary>
        public string SenhaCertificado { get; set; }

        /// <summary>
        /// Opens the personal store chosen by CertificadoMaquina and returns the certificates
        /// matching pTipo and pValue. OpenExistingOnly makes Open throw instead of creating a
        /// missing store.
        /// </summary>
        private X509Certificate2Collection BuscaCertificado(X509FindType pTipo, string pValue)
        {
            X509Store store;

            if (fCertificadoMaquina)
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            else
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection collection;
            if (pTipo == X509FindType.FindByThumbprint)
            {
                // Thumbprints are compared as bare upper-case hex: every character outside 0-9,
                // a-f and A-F is removed, so "ab cd:12" becomes "ABCD12".
                string Thumbprint = Regex.Replace(pValue, @"[^\da-fA-F]", string.Empty).ToUpper();
                // validOnly is true here, so a certificate whose chain fails validation is not
                // returned, even when its thumbprint matches.
                collection = store.Certificates.Find(pTipo, Thumbprint, true);
                //aqui entro caso o certificado não seja encontrado com thumbprint
                if (collection.Count == 0)
                {
                    // On no match, the result becomes every certificate valid at the current time,
                    // without chain checks. CarregaCertificadoByThumbPrint compares each
                    // thumbprint again, so this wider set still yields only a certificate with the
                    // requested thumbprint.
                    collection = store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                }
            }
            else
                collection = store.Certificates.Find(pTipo, pValue, true);

            return collection;
        }

        /// <summary>
        /// Handler that ValidarXML attaches to its reader settings. Both errors and warnings are
        /// recorded, so a warning alone makes ValidarXML return false.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            switch (args.Severity)
            {
                case XmlSeverityType.Error:
                    fListaErros.Add("Erro " + args.Message);
                    break;
                case XmlSeverityType.Warning:
                    fListaErros.Add("Aviso " + args.Message);
                    break;
            }
        }

        /// <summary>
        /// Appends each non-blank line of the file, trimmed, to itens. An empty or missing file
        /// name leaves itens untouched. Any read failure clears itens completely, even if some
        /// lines were already read, so the caller sees an empty list and uses its built-in entries.
        /// </summary>
        private void CarregarArquivo(List<string> itens, string fileName = "")
        {
            try
            {
                if (fileName != "" && System.IO.File.Exists(fileName))
                {
                    using (System.IO.StreamReader SR = new System.IO.StreamReader(fileName))
                    {
                        // Peek returns -1 at end of stream, which ends the loop after the last
                        // line.
                        while (SR.Peek() >= 0)
                        {
                            string s = SR.ReadLine();
                            // Whitespace-only lines are skipped, and kept lines are stored
                            // trimmed, so spaces around a line do not end up in the stored URL.
                            if (s.Trim() != "")
                                itens.Add(s.Trim());
                        }
                    }
                }
            }
            catch (Exception)
            {
                itens.Clear();
            }
        }

        /// <summary>
        /// Fills fUrlWSPro and fUrlWSHom from schemas\ws_producao.txt and
        /// schemas\ws_homologacao.txt in the assembly's folder. Each line has the form
        /// REGION;SERVICE;URL. A file that is missing, empty or unreadable is replaced entirely by
        /// the built-in list for that environment. The two files are handled independently, so one
        /// table can come from disk while the other comes from the built-in list.
        /// </summary>
        private void CarregarWsUrls()
        {
            string[] arr;

            List<string> wsProducao = new List<string>();
            List<string> wsHomologacao = new List<string>();
            // CodeBase is a file URI, so GetDirectoryName yields text like file:\C:\app. The next
            // line strips the scheme to leave a plain directory path.
            string DirPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            // The backslash form is removed first; the bare "file:" replacement catches any prefix
            // left over.
            DirPath = DirPath.Replace(@"file:\", "").Replace("file:", "");
            string FilePath = System.IO.Path.Combine(DirPath, @"schemas\ws_producao.txt");
            string FilePathHomologacao = System.IO.Path.Combine(DirPath, @"schemas\ws_homologacao.txt");
            // CarregarArquivo swallows its own exceptions, so a broken file never stops
            // construction; it only leaves the list empty.
            CarregarArquivo(wsProducao, FilePath);
            // The count is zero when the file was absent, blank or failed to read. Any one of
            // these switches the whole production table to the built-in list.
            if (wsProducao.Count() == 0)
            {
                // Built-in production entries, in the same REGION;SERVICE;URL form as the file.
                // The first entry for a given region and service wins, so reordering lines matters
                // only where a pair repeats.
                wsProducao.Add("AM;NFERECEPCAO2;https://nfe.sefaz.am.gov.br/services2/services/NfeRecepcao2");
                wsProducao.Add("AM;NFERETRECEPCAO2;https://nfe.sefaz.am.gov.br/services2/services/NfeRetRecepcao2");
                wsProducao.Add("AM;NFECANCELAMENTO2;https://nfe.sefaz.am.gov.br/services2/services/NfeCancelamento2");
                wsProducao.Add("AM;NFEINUTILIZACAO2;https://nfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2");
                wsProducao.Add("AM;NFECONSULTANF2;https://nfe.sefaz.am.gov.br/services2/services/NfeConsulta2");
                wsProducao.Add("AM;NFESTATUSSERVICO2;https://nfe.sefaz.am.gov.br/services2/services/NfeStatusServico2");
                wsProducao.Add("AM;NFECONSULTACADASTRO2;https://nfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2");
                wsProducao.Add("AM;NFERECEPCAOEVENTO;https://nfe.sefaz.am.gov.br/services2/services/RecepcaoEvento");
                wsProducao.Add("BA;NFERECEPCAO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeRecepcao2.asmx");
                wsProducao.Add("BA;NFERETRECEPCAO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeRetRecepcao2.asmx");
                wsProducao.Add("BA;NFECANCELAMENTO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeCancelamento2.asmx");
                wsProducao.Add("BA;NFEINUTILIZACAO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeInutilizacao2.asmx");
                wsProducao.Add("BA;NFECONSULTANF2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeConsulta2.asmx");
                wsProducao.Add("BA;NFESTATUSSERVICO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/NfeStatusServico2.asmx");
                wsProducao.Add("BA;NFECONSULTACADASTRO2;https://nfe.sefaz.ba.gov.br/webservices/nfenw/CadConsultaCadastro2.asmx");
                wsProducao.Add("BA;NFERECEPCAOEVENTO;https://nfe.sefaz.ba.gov.br/webservices/sre/RecepcaoEvento.asmx");
                wsProducao.Add("CE;NFERECEPCAO2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeRecepcao2");
                wsProducao.Add("CE;NFERETRECEPCAO2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeRetRecepcao2");
                wsProducao.Add("CE;NFECANCELAMENTO2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeCancelamento2");
                wsProducao.Add("CE;NFEINUTILIZACAO2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2");
                wsProducao.Add("CE;NFECONSULTANF2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeConsulta2");
                wsProducao.Add("CE;NFESTATUSSERVICO2;https://nfe.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2");
                wsProducao.Add("CE;NFECONSULTACADASTRO2;https://nfe.sefaz.ce.gov.br/nfe2/services/CadConsultaCadastro2");
                wsProducao.Add("CE;NFERECEPCAOEVENTO;https://nfe.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento");
                wsProducao.Add("GO;NFERECEPCAO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRecepcao2?wsdl");
                wsProducao.Add("GO;NFERETRECEPCAO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRetRecepcao2?wsdl");
                wsProducao.Add("GO;NFECANCELAMENTO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeCancelamento2?wsdl");
                wsProducao.Add("GO;NFEINUTILIZACAO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl");
                wsProducao.Add("GO;NFECONSULTANF2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl");
                wsProducao.Add("GO;NFESTATUSSERVICO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl");
                wsProducao.Add("GO;NFECONSULTACADASTRO2;https://nfe.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl");
                wsProducao.Add("GO;NFERECEPCAOEVENTO;https://nfe.sefaz.go.gov.br/nfe/services/v2/NfeRecepcaoEvento?wsdl");
                wsProducao.Add("MG;NFERECEPCAO2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2");
                wsProducao.Add("MG;NFERETRECEPCAO2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2");
                wsProducao.Add("MG;NFECANCELAMENTO2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2");
                wsProducao.Add("MG;NFEINUTILIZACAO2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2");
                wsProducao.Add("MG;NFECONSULTANF2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2");
                wsProducao.Add("MG;NFESTATUSSERVICO2;https://nfe.fazenda.mg.gov.br/nfe2/services/NfeStatus2");
                wsProducao.Add("MG;NFECONSULTACADASTRO2;https://nfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2");
                wsProducao.Add("MG;NFERECEPCAOEVENTO;https://nfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento");
                wsProducao.Add("MS;NFERECEPCAO2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeRecepcao2");
                wsProducao.Add("MS;NFERETRECEPCAO2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeRetRecepcao2");
                wsProducao.Add("MS;NFECANCELAMENTO2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeCancelamento2");
                wsProducao.Add("MS;NFEINUTILIZACAO2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeInutilizacao2");
                wsProducao.Add("MS;NFECONSULTANF2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeConsulta2");
                wsProducao.Add("MS;NFESTATUSSERVICO2;https://nfe.fazenda.ms.gov.br/producao/services2/NfeStatusServico2");
                wsProducao.Add("MS;NFECONSULTACADASTRO2;https://nfe.fazenda.ms.gov.br/producao/services2/CadConsultaCadastro2");
                wsProducao.Add("MS;NFERECEPCAOEVENTO;https://nfe.fazenda.ms.gov.br/producao/services2/RecepcaoEvento");
                wsProducao.Add("MS;NFEAUTORIZACAO;https://nfe.fazenda.ms.gov.br/producao/services2/NfeAutorizacao");
                wsProducao.Add("MS;NFERETAUTORIZACAO;https://nfe.fazenda.ms.gov.br/producao/services2/NfeRetAutorizacao");
                wsProducao.Add("MT;NFERECEPCAO2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRecepcao2?wsdl");
                wsProducao.Add("MT;NFERETRECEPCAO2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeRetRecepcao2?wsdl");
                wsProducao.Add("MT;NFECANCELAMENTO2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeCancelamento2?wsdl");
                wsProducao.Add("MT;NFEINUTILIZACAO2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl");
                wsProducao.Add("MT;NFECONSULTANF2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl");
                wsProducao.Add("MT;NFESTATUSSERVICO2;https://nfe.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl");
                wsProducao.Add("MT;NFECONSULTACADASTRO2;https://nfe.sefaz.mt.gov.br/nfews/CadConsultaCadastro");
                wsProducao.Add("MT;NFERECEPCAOEVENTO;https://nfe.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl");
                wsProducao.Add("PE;NFERECEPCAO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRecepcao2");
                wsProducao.Add("PE;NFERETRECEPCAO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeRetRecepcao2");
                wsProducao.Add("PE;NFECANCELAMENTO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeCancelamento2");
                wsProducao.Add("PE;NFEINUTILIZACAO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2");
                wsProducao.Add("PE;NFECONSULTANF2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2");
                wsProducao.Add("PE;NFESTATUSSERVICO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2");
                wsProducao.Add("PE;NFECONSULTACADASTRO2;https://nfe.sefaz.pe.gov.br/nfe-service/services/CadConsultaCadastro2");
                wsProducao.Add("PE;NFERECEPCAOEVENTO;https://nfe.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento");
                wsProducao.Add("PR;NFERECEPCAO2;https://nfe2.fazenda.pr.gov.br/nfe/NFeRecepcao2?wsdl");
                wsProducao.Add("PR;NFERETRECEPCAO2;https://nfe2.fazenda.pr.gov.br/nfe/NFeRetRecepcao2?wsdl");
                wsProducao.Add("PR;NFECANCELAMENTO2;https://nfe2.fazenda.pr.gov.br/nfe/NFeCancelamento2?wsdl");
                wsProducao.Add("PR;NFEINUTILIZACAO2;https://nfe2.fazenda.pr.gov.br/nfe/NFeInutilizacao2?wsdl");
                wsProducao.Add("PR;NFECONSULTANF2;https://nfe2.fazenda.pr.gov.br/nfe/NFeConsulta2?wsdl");
                wsProducao.Add("PR;NFESTATUSSERVICO2;https://nfe2.fazenda.pr.gov.br/nfe/NFeStatusServico2?wsdl");
                wsProducao.Add("PR;NFECONSULTACADASTRO2;https://nfe2.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl");
                wsProducao.Add("PR;NFERECEPCAOEVENTO;https://nfe2.fazenda.pr.gov.br/nfe-evento/NFeRecepcaoEvento?wsdl");
                wsProducao.Add("RS;NFERECEPCAO2;https://nfe.sefaz.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx");
                wsProducao.Add("RS;NFERETRECEPCAO2;https://nfe.sefaz.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsProducao.Add("RS;NFECANCELAMENTO2;https://nfe.sefaz.rs.gov.br/ws/NfeCancelamento/NfeCancelamento2.asmx");
                wsProducao.Add("RS;NFEINUTILIZACAO2;https://nfe.sefaz.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsProducao.Add("RS;NFECONSULTANF2;https://nfe.sefaz.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsProducao.Add("RS;NFESTATUSSERVICO2;https://nfe.sefaz.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsProducao.Add("RS;NFECONSULTACADASTRO2;https://sef.sefaz.rs.gov.br/ws/cadconsultacadastro/cadconsultacadastro2.asmx");
                wsProducao.Add("RS;NFERECEPCAOEVENTO;https://nfe.sefaz.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsProducao.Add("SP;NFERECEPCAO2;https://nfe.fazenda.sp.gov.br/nfeweb/services/nferecepcao2.asmx");
                wsProducao.Add("SP;NFERETRECEPCAO2;https://nfe.fazenda.sp.gov.br/nfeweb/services/nferetrecepcao2.asmx");
                wsProducao.Add("SP;NFECANCELAMENTO2;https://nfe.fazenda.sp.gov.br/nfeweb/services/nfecancelamento2.asmx");
                wsProducao.Add("SP;NFEINUTILIZACAO2;https://nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx");
                wsProducao.Add("SP;NFECONSULTANF2;https://nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx");
                wsProducao.Add("SP;NFESTATUSSERVICO2;https://nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx");
                wsProducao.Add("SP;NFECONSULTACADASTRO2;https://nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx");
                wsProducao.Add("SP;NFERECEPCAOEVENTO;https://nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx");
                wsProducao.Add("SP;NFEAUTORIZACAO;https://nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx");
                wsProducao.Add("SP;NFERETAUTORIZACAO;https://nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx");
                // These CTe services exist only under the SP region key in this list.
                wsProducao.Add("SP;CTERECEPCAO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcao.asmx");
                wsProducao.Add("SP;CTERETRECEPCAO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRetRecepcao.asmx");
                wsProducao.Add("SP;CTESTATUSSERVICO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteStatusServico.asmx");
                wsProducao.Add("SP;CTECANCELAMENTO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteCancelamento.asmx");
                wsProducao.Add("SP;CTEINUTILIZACAO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteInutilizacao.asmx");
                wsProducao.Add("SP;CTECONSULTAPROTOCOLO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteConsulta.asmx");
                wsProducao.Add("SP;CTERECEPCAOEVENTO;https://nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcaoEvento.asmx");
                // The names ending in 4 are distinct service keys, so they sit alongside the older
                // CTe entries for SP without replacing them.
                wsProducao.Add("SP;CTESTATUSSERVICO4;https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeStatusServicoV4.asmx");
                wsProducao.Add("SP;CTERECEPCAOEVENTO4;https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoEventoV4.asmx");
                wsProducao.Add("SP;CTERECEPCAO4;https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoSincV4.asmx");
                wsProducao.Add("SP;CTECONSULTAPROTOCOLO4;https://nfe.fazenda.sp.gov.br/CTeWS/WS/CTeConsultaV4.asmx");
                wsProducao.Add("RJ;NFERECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx ");
                wsProducao.Add("RJ;NFERETRECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsProducao.Add("RJ;NFECANCELAMENTO2;https://www.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsProducao.Add("RJ;NFEINUTILIZACAO2;https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsProducao.Add("RJ;NFECONSULTANF2;https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx ");
                wsProducao.Add("RJ;NFESTATUSSERVICO2;https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsProducao.Add("RJ;NFERECEPCAOEVENTO;https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsProducao.Add("RJ;NFEAUTORIZACAO;https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx");
                wsProducao.Add("RJ;NFERETAUTORIZACAO;https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx");
                wsProducao.Add("SVAN;NFERECEPCAO2;https://www.sefazvirtual.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx");
                wsProducao.Add("SVAN;NFERETRECEPCAO2;https://www.sefazvirtual.fazenda.gov.br/NfeRetRecepcao2/NfeRetRecepcao2.asmx");
                wsProducao.Add("SVAN;NFECANCELAMENTO2;https://www.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsProducao.Add("SVAN;NFEINUTILIZACAO2;https://www.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx");
                wsProducao.Add("SVAN;NFECONSULTANF2;https://www.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx");
                wsProducao.Add("SVAN;NFESTATUSSERVICO2;https://www.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx");
                wsProducao.Add("SVAN;NFERECEPCAOEVENTO;https://www.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                wsProducao.Add("SVAN;NFEDOWNLOADNF2;https://www.sefazvirtual.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx");
                wsProducao.Add("ES;NFERECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx ");
                wsProducao.Add("ES;NFERETRECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsProducao.Add("ES;NFECANCELAMENTO2;https://www.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsProducao.Add("ES;NFEINUTILIZACAO2;https://nfe.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsProducao.Add("ES;NFECONSULTANF2;https://nfe.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx ");
                wsProducao.Add("ES;NFESTATUSSERVICO2;https://nfe.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsProducao.Add("ES;NFERECEPCAOEVENTO;https://nfe.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsProducao.Add("ES;NFEAUTORIZACAO;https://nfe.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx");
                wsProducao.Add("ES;NFERETAUTORIZACAO;https://nfe.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx");
                wsProducao.Add("SVRS;NFERECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx");
                wsProducao.Add("SVRS;NFERETRECEPCAO2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsProducao.Add("SVRS;NFECANCELAMENTO2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeCancelamento/NfeCancelamento2.asmx");
                wsProducao.Add("SVRS;NFEINUTILIZACAO2;https://nfe.sefazvirtual.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsProducao.Add("SVRS;NFECONSULTANF2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsProducao.Add("SVRS;NFESTATUSSERVICO2;https://nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsProducao.Add("SVRS;NFERECEPCAOEVENTO;https://nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsProducao.Add("SCAN;NFERECEPCAO2;https://www.scan.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx");
                wsProducao.Add("SCAN;NFERETRECEPCAO2;https://www.scan.fazenda.gov.br/NfeRetRecepcao2/NfeRetRecepcao2.asmx");
                wsProducao.Add("SCAN;NFECANCELAMENTO2;https://www.scan.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsProducao.Add("SCAN;NFEINUTILIZACAO2;https://www.scan.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx");
                wsProducao.Add("SCAN;NFECONSULTANF2;https://www.scan.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx");
                wsProducao.Add("SCAN;NFESTATUSSERVICO2;https://www.scan.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx");
                // AN;RECEPCAOEVENTOAN further down is a different service name, so it does not
                // collide with AN;NFERECEPCAOEVENTO even though both map to the same URL.
                wsProducao.Add("AN;NFERECEPCAOEVENTO;https://www.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                wsProducao.Add("AN;NFECONSULTADEST2;https://www.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx");
                wsProducao.Add("AN;NFEDOWNLOADNF;https://www.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx");
                wsProducao.Add("AN;NFEDISTRIBUICAODFE;https://www1.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx");
                wsProducao.Add("AN;CTEDISTRIBUICAODFE;https://www1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx");
                wsProducao.Add("RN;NFECONSULTACADASTRO2;https://webservice.set.rn.gov.br/projetonfeprod/set_nfe/servicos/CadConsultaCadastroWS.asmx");
                wsProducao.Add("DPEC;RECEPCAODPEC;https://www.nfe.fazenda.gov.br/SCERecepcaoRFB/SCERecepcaoRFB.asmx");
                wsProducao.Add("DPEC;CONSULTADPEC;https://www.nfe.fazenda.gov.br/SCEConsultaRFB/SCEConsultaRFB.asmx");
                wsProducao.Add("AN;RECEPCAOEVENTOAN;https://www.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                // The MDFe entries are filed under SP, so a lookup such as
                // UrlWS["MDFECONSULTA"]["SP"] is what finds them.
                wsProducao.Add("SP;MDFERECEPCAO;https://mdfe.svrs.rs.gov.br/ws/MDFerecepcao/MDFeRecepcao.asmx");
                wsProducao.Add("SP;MDFERECEPCAOSINC;https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoSinc/MDFeRecepcaoSinc.asmx");
                wsProducao.Add("SP;MDFERETRECEPCAO;https://mdfe.svrs.rs.gov.br/ws/MDFeRetRecepcao/MDFeRetRecepcao.asmx");
                wsProducao.Add("SP;MDFERECEPCAOEVENTO;https://mdfe.svrs.rs.gov.br/ws/MDFeRecepcaoEvento/MDFeRecepcaoEvento.asmx");
                wsProducao.Add("SP;MDFECONSULTA;https://mdfe.svrs.rs.gov.br/ws/MDFeConsulta/MDFeConsulta.asmx");
                wsProducao.Add("SP;MDFESTATUSSERVICO;https://mdfe.svrs.rs.gov.br/ws/MDFeStatusServico/MDFeStatusServico.asmx");
                // Municipal entries use the municipality name as region key. Several service names
                // map to the same URL, which the table allows because only the service and region
                // pair must be unique.
                wsProducao.Add("PEDERNEIRAS;WSENTRADA;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsProducao.Add("PEDERNEIRAS;WSSAIDA;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSSaida");
                wsProducao.Add("PEDERNEIRAS;WSUTIL;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSUtil");
                wsProducao.Add("PEDERNEIRAS;WSENTRADACANCELAR;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsProducao.Add("PEDERNEIRAS;WSCONSULTARATIVIDADES;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsProducao.Add("MATAO;WSENTRADA;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                wsProducao.Add("MATAO;WSSAIDA;http://nfe.matao.sp.gov.br:8080/tbw/services/WSSaida");
                wsProducao.Add("MATAO;WSUTIL;http://nfe.matao.sp.gov.br:8080/tbw/services/WSUtil");
                wsProducao.Add("MATAO;WSENTRADACANCELAR;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                wsProducao.Add("MATAO;WSCONSULTARATIVIDADES;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                // All PIRATININGA services share one endpoint URL in this list.
                wsProducao.Add("PIRATININGA;CANCELARNFSE;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;CONSULTARLOTERPS;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;CONSULTARNFSEPORRPS;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;CONSULTARNFSESERVICOPRESTADO;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;GERARNFSE;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;RECEPCIONARLOTERPS;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;RECEPCIONARLOTERPSSINCRONO;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("PIRATININGA;SUBSTITUIRNFSE;http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS");
                wsProducao.Add("AN;ESOCIALENVIARLOTE;https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc");
                wsProducao.Add("AN;ESOCIALCONSULTARLOTE;https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc");
                wsProducao.Add("AN;REINFENVIARLOTE;https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/RecepcaoLoteReinf.svc");
                wsProducao.Add("AN;REINFCONSULTARLOTE;https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/ConsultasReinf.svc");
                // The RESTREINF entries hold a host URL with no path.
                wsProducao.Add("AN;RESTREINFENVIARLOTE;https://reinf.receita.economia.gov.br");
                wsProducao.Add("AN;RESTREINFCONSULTARLOTE;https://reinf.receita.economia.gov.br");
                wsProducao.Add("AN;RESTREINFCONSULTARRECIBO;https://reinf.receita.economia.gov.br");
                wsProducao.Add("BAURU;GERARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
                wsProducao.Add("BAURU;CANCELARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
                wsProducao.Add("BAURU;CONSULTARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
            }
            // Works on the existing field object rather than a new dictionary, so references
            // obtained earlier from UrlWS see the reloaded contents.
            Dictionary<string, Dictionary<string, string>> urls = fUrlWSPro;
            // Clearing first means a reload drops any service or region that no longer appears in
            // the source lines.
            urls.Clear();
            foreach (string s in wsProducao)
            {
                // Splits on every semicolon, and any field after the third is ignored. Example:
                // "SP;NFEAUTORIZACAO;<url>" stores the URL at fUrlWSPro["NFEAUTORIZACAO"]["SP"].
                arr = s.Split(';');
                // A line with fewer than three fields throws IndexOutOfRangeException, which the
                // empty catch swallows. With exactly two fields the service key may already have
                // been created, leaving an empty inner dictionary for it.
                try
                {
                    Dictionary<string, string> url;

                    // Creates the inner map the first time a service name is seen, otherwise
                    // fetches the existing one.
                    if (!(urls.ContainsKey(arr[1])))
                    {
                        url = new Dictionary<string, string>();
                        urls.Add(arr[1], url);
                    }
                    else
                        urls.TryGetValue(arr[1], out url);

                    // First wins: a later line with the same region and service is dropped, not
                    // used as an override.
                    if (!url.ContainsKey(arr[0]))
                    {
                        url.Add(arr[0], arr[2]);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Only releases the source lines; the production table is already built.
            wsProducao.Clear();
            // The homologation file is read whatever happened to the production file.
            CarregarArquivo(wsHomologacao, FilePathHomologacao);
            // As for production, a missing, blank or unreadable file switches this whole table to
            // the built-in list.
            if (wsHomologacao.Count() == 0)
            {
                // Built-in homologation entries, with the same format and the same first-wins rule
                // as production.
                wsHomologacao.Add("AM;NFERECEPCAO2;https://homnfe.sefaz.am.gov.br/services2/services/NfeRecepcao2");
                wsHomologacao.Add("AM;NFERETRECEPCAO2;https://homnfe.sefaz.am.gov.br/services2/services/NfeRetRecepcao2");
                wsHomologacao.Add("AM;NFECANCELAMENTO2;https://homnfe.sefaz.am.gov.br/services2/services/NfeCancelamento2");
                wsHomologacao.Add("AM;NFEINUTILIZACAO2;https://homnfe.sefaz.am.gov.br/services2/services/NfeInutilizacao2");
                wsHomologacao.Add("AM;NFECONSULTANF2;https://homnfe.sefaz.am.gov.br/services2/services/NfeConsulta2");
                wsHomologacao.Add("AM;NFESTATUSSERVICO2;https://homnfe.sefaz.am.gov.br/services2/services/NfeStatusServico2");
                wsHomologacao.Add("AM;NFECONSULTACADASTRO2;https://homnfe.sefaz.am.gov.br/services2/services/cadconsultacadastro2");
                wsHomologacao.Add("AM;NFERECEPCAOEVENTO;https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento");
                wsHomologacao.Add("BA;NFERECEPCAO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeRecepcao2.asmx");
                wsHomologacao.Add("BA;NFERETRECEPCAO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("BA;NFECANCELAMENTO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeCancelamento2.asmx");
                wsHomologacao.Add("BA;NFEINUTILIZACAO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeInutilizacao2.asmx");
                wsHomologacao.Add("BA;NFECONSULTANF2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeConsulta2.asmx");
                wsHomologacao.Add("BA;NFESTATUSSERVICO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/NfeStatusServico2.asmx");
                wsHomologacao.Add("BA;NFECONSULTACADASTRO2;https://hnfe.sefaz.ba.gov.br/webservices/nfenw/CadConsultaCadastro2.asmx");
                wsHomologacao.Add("BA;NFERECEPCAOEVENTO;https://hnfe.sefaz.ba.gov.br/webservices/sre/RecepcaoEvento.asmx");
                wsHomologacao.Add("CE;NFERECEPCAO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeRecepcao2");
                wsHomologacao.Add("CE;NFERETRECEPCAO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeRetRecepcao2");
                wsHomologacao.Add("CE;NFECANCELAMENTO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeCancelamento2");
                wsHomologacao.Add("CE;NFEINUTILIZACAO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeInutilizacao2");
                wsHomologacao.Add("CE;NFECONSULTANF2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeConsulta2");
                wsHomologacao.Add("CE;NFESTATUSSERVICO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/NfeStatusServico2");
                wsHomologacao.Add("CE;NFECONSULTACADASTRO2;https://nfeh.sefaz.ce.gov.br/nfe2/services/CadConsultaCadastro2");
                wsHomologacao.Add("CE;NFERECEPCAOEVENTO;https://nfeh.sefaz.ce.gov.br/nfe2/services/RecepcaoEvento");
                wsHomologacao.Add("GO;NFERECEPCAO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRecepcao2?wsdl");
                wsHomologacao.Add("GO;NFERETRECEPCAO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRetRecepcao2?wsdl");
                wsHomologacao.Add("GO;NFECANCELAMENTO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeCancelamento2?wsdl");
                wsHomologacao.Add("GO;NFEINUTILIZACAO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeInutilizacao2?wsdl");
                wsHomologacao.Add("GO;NFECONSULTANF2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeConsulta2?wsdl");
                wsHomologacao.Add("GO;NFESTATUSSERVICO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeStatusServico2?wsdl");
                wsHomologacao.Add("GO;NFECONSULTACADASTRO2;https://homolog.sefaz.go.gov.br/nfe/services/v2/CadConsultaCadastro2?wsdl");
                wsHomologacao.Add("GO;NFERECEPCAOEVENTO;https://homolog.sefaz.go.gov.br/nfe/services/v2/NfeRecepcaoEvento?wsdl");
                wsHomologacao.Add("MT;NFERECEPCAO2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRecepcao2?wsdl");
                wsHomologacao.Add("MT;NFERETRECEPCAO2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeRetRecepcao2?wsdl");
                wsHomologacao.Add("MT;NFECANCELAMENTO2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeCancelamento2?wsdl");
                wsHomologacao.Add("MT;NFEINUTILIZACAO2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeInutilizacao2?wsdl");
                wsHomologacao.Add("MT;NFECONSULTANF2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeConsulta2?wsdl");
                wsHomologacao.Add("MT;NFESTATUSSERVICO2;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/NfeStatusServico2?wsdl");
                wsHomologacao.Add("MT;NFERECEPCAOEVENTO;https://homologacao.sefaz.mt.gov.br/nfews/v2/services/RecepcaoEvento?wsdl");
                wsHomologacao.Add("MS;NFERECEPCAO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRecepcao2");
                wsHomologacao.Add("MS;NFERETRECEPCAO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRetRecepcao2");
                wsHomologacao.Add("MS;NFECANCELAMENTO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeCancelamento2");
                wsHomologacao.Add("MS;NFEINUTILIZACAO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeInutilizacao2");
                wsHomologacao.Add("MS;NFECONSULTANF2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeConsulta2");
                wsHomologacao.Add("MS;NFESTATUSSERVICO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeStatusServico2");
                wsHomologacao.Add("MS;NFECONSULTACADASTRO2;https://homologacao.nfe.ms.gov.br/homologacao/services2/CadConsultaCadastro2");
                wsHomologacao.Add("MS;NFERECEPCAOEVENTO;https://homologacao.nfe.ms.gov.br/homologacao/services2/RecepcaoEvento");
                wsHomologacao.Add("MS;NFEAUTORIZACAO;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeAutorizacao");
                wsHomologacao.Add("MS;NFERETAUTORIZACAO;https://homologacao.nfe.ms.gov.br/homologacao/services2/NfeRetAutorizacao");
                wsHomologacao.Add("MG;NFERECEPCAO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRecepcao2");
                wsHomologacao.Add("MG;NFERETRECEPCAO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeRetRecepcao2");
                wsHomologacao.Add("MG;NFECANCELAMENTO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeCancelamento2");
                wsHomologacao.Add("MG;NFEINUTILIZACAO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeInutilizacao2");
                wsHomologacao.Add("MG;NFECONSULTANF2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeConsulta2");
                wsHomologacao.Add("MG;NFESTATUSSERVICO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/NfeStatusServico2");
                wsHomologacao.Add("MG;NFECONSULTACADASTRO2;https://hnfe.fazenda.mg.gov.br/nfe2/services/cadconsultacadastro2");
                wsHomologacao.Add("MG;NFERECEPCAOEVENTO;https://hnfe.fazenda.mg.gov.br/nfe2/services/RecepcaoEvento");
                wsHomologacao.Add("PR;NFERECEPCAO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeRecepcao2?wsdl");
                wsHomologacao.Add("PR;NFERETRECEPCAO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeRetRecepcao2?wsdl");
                wsHomologacao.Add("PR;NFECANCELAMENTO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeCancelamento2?wsdl");
                wsHomologacao.Add("PR;NFEINUTILIZACAO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeInutilizacao2?wsdl");
                wsHomologacao.Add("PR;NFECONSULTANF2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeConsulta2?wsdl");
                wsHomologacao.Add("PR;NFESTATUSSERVICO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/NFeStatusServico2?wsdl");
                wsHomologacao.Add("PR;NFECONSULTACADASTRO2;https://homologacao.nfe2.fazenda.pr.gov.br/nfe/CadConsultaCadastro2?wsdl");
                wsHomologacao.Add("PR;NFERECEPCAOEVENTO;https://homologacao.nfe2.fazenda.pr.gov.br/nfe-evento/NFeRecepcaoEvento?wsdl");
                wsHomologacao.Add("PE;NFERECEPCAO2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRecepcao2");
                wsHomologacao.Add("PE;NFERETRECEPCAO2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeRetRecepcao2");
                wsHomologacao.Add("PE;NFECANCELAMENTO2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeCancelamento2");
                wsHomologacao.Add("PE;NFEINUTILIZACAO2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeInutilizacao2");
                wsHomologacao.Add("PE;NFECONSULTANF2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeConsulta2");
                wsHomologacao.Add("PE;NFESTATUSSERVICO2;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/NfeStatusServico2");
                wsHomologacao.Add("PE;NFERECEPCAOEVENTO;https://nfehomolog.sefaz.pe.gov.br/nfe-service/services/RecepcaoEvento");
                wsHomologacao.Add("RS;NFERECEPCAO2;https://homologacao.nfe.sefaz.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx");
                wsHomologacao.Add("RS;NFERETRECEPCAO2;https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("RS;NFECANCELAMENTO2;https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeCancelamento/NfeCancelamento2.asmx");
                wsHomologacao.Add("RS;NFEINUTILIZACAO2;https://homologacao.nfe.sefaz.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsHomologacao.Add("RS;NFECONSULTANF2;https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsHomologacao.Add("RS;NFESTATUSSERVICO2;https://homologacao.nfe.sefaz.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsHomologacao.Add("RS;NFERECEPCAOEVENTO;https://homologacao.nfe.sefaz.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsHomologacao.Add("SP;NFERECEPCAO2;https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/NfeRecepcao2.asmx");
                wsHomologacao.Add("SP;NFERETRECEPCAO2;https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("SP;NFECANCELAMENTO2;https://homologacao.nfe.fazenda.sp.gov.br/nfeweb/services/NfeCancelamento2.asmx");
                wsHomologacao.Add("SP;NFEINUTILIZACAO2;https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx");
                wsHomologacao.Add("SP;NFECONSULTANF2;https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeconsulta2.asmx");
                wsHomologacao.Add("SP;NFESTATUSSERVICO2;https://homologacao.nfe.fazenda.sp.gov.br/ws/nfestatusservico2.asmx");
                wsHomologacao.Add("SP;NFECONSULTACADASTRO2;https://homologacao.nfe.fazenda.sp.gov.br/ws/cadconsultacadastro2.asmx");
                wsHomologacao.Add("SP;NFERECEPCAOEVENTO;https://homologacao.nfe.fazenda.sp.gov.br/ws/recepcaoevento.asmx");
                wsHomologacao.Add("SP;NFEAUTORIZACAO;https://homologacao.nfe.fazenda.sp.gov.br/ws/nfeautorizacao.asmx");
                wsHomologacao.Add("SP;NFERETAUTORIZACAO;https://homologacao.nfe.fazenda.sp.gov.br/ws/nferetautorizacao.asmx");
                wsHomologacao.Add("SP;CTERECEPCAO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcao.asmx");
                wsHomologacao.Add("SP;CTERETRECEPCAO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteRetRecepcao.asmx");
                wsHomologacao.Add("SP;CTESTATUSSERVICO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteStatusServico.asmx");
                wsHomologacao.Add("SP;CTECANCELAMENTO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteCancelamento.asmx");
                wsHomologacao.Add("SP;CTEINUTILIZACAO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteInutilizacao.asmx");
                wsHomologacao.Add("SP;CTECONSULTAPROTOCOLO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteConsulta.asmx");
                wsHomologacao.Add("SP;CTERECEPCAOEVENTO;https://homologacao.nfe.fazenda.sp.gov.br/cteWEB/services/cteRecepcaoEvento.asmx");
                wsHomologacao.Add("SP;CTESTATUSSERVICO4;https://homologacao.nfe.fazenda.sp.gov.br/CTeWS/WS/CTeStatusServicoV4.asmx");
                wsHomologacao.Add("SP;CTERECEPCAOEVENTO4;https://homologacao.nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoEventoV4.asmx");
                wsHomologacao.Add("SP;CTERECEPCAO4;https://homologacao.nfe.fazenda.sp.gov.br/CTeWS/WS/CTeRecepcaoSincV4.asmx");
                wsHomologacao.Add("SP;CTECONSULTAPROTOCOLO4;https://homologacao.nfe.fazenda.sp.gov.br/CTeWS/WS/CTeConsultaV4.asmx");
                wsHomologacao.Add("RJ;NFERECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx ");
                wsHomologacao.Add("RJ;NFERETRECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("RJ;NFECANCELAMENTO2;https://www.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsHomologacao.Add("RJ;NFEINUTILIZACAO2;https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsHomologacao.Add("RJ;NFECONSULTANF2;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsHomologacao.Add("RJ;NFESTATUSSERVICO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx ");
                wsHomologacao.Add("RJ;NFERECEPCAOEVENTO;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsHomologacao.Add("RJ;NFEAUTORIZACAO;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx");
                wsHomologacao.Add("RJ;NFERETAUTORIZACAO;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx");
                wsHomologacao.Add("SVAN;NFERECEPCAO2;https://hom.sefazvirtual.fazenda.gov.br/NfeRecepcao2/NfeRecepcao2.asmx");
                wsHomologacao.Add("SVAN;NFERETRECEPCAO2;https://hom.sefazvirtual.fazenda.gov.br/NfeRetRecepcao2/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("SVAN;NFECANCELAMENTO2;https://hom.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsHomologacao.Add("SVAN;NFEINUTILIZACAO2;https://hom.sefazvirtual.fazenda.gov.br/NfeInutilizacao2/NfeInutilizacao2.asmx");
                wsHomologacao.Add("SVAN;NFECONSULTANF2;https://hom.sefazvirtual.fazenda.gov.br/NfeConsulta2/NfeConsulta2.asmx");
                wsHomologacao.Add("SVAN;NFESTATUSSERVICO2;https://hom.sefazvirtual.fazenda.gov.br/NfeStatusServico2/NfeStatusServico2.asmx");
                wsHomologacao.Add("SVAN;NFERECEPCAOEVENTO;https://hom.sefazvirtual.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                wsHomologacao.Add("SVAN;NFEDOWNLOADNF2;https://hom.sefazvirtual.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx");
                wsHomologacao.Add("ES;NFERECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx ");
                wsHomologacao.Add("ES;NFERETRECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("ES;NFECANCELAMENTO2;https://www.sefazvirtual.fazenda.gov.br/NfeCancelamento2/NfeCancelamento2.asmx");
                wsHomologacao.Add("ES;NFEINUTILIZACAO2;https://nfe-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsHomologacao.Add("ES;NFECONSULTANF2;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsHomologacao.Add("ES;NFESTATUSSERVICO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx ");
                wsHomologacao.Add("ES;NFERECEPCAOEVENTO;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsHomologacao.Add("ES;NFEAUTORIZACAO;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx");
                wsHomologacao.Add("ES;NFERETAUTORIZACAO;https://nfe-homologacao.svrs.rs.gov.br/ws/NfeRetAutorizacao/NFeRetAutorizacao.asmx");
                wsHomologacao.Add("SVRS;NFERECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/Nferecepcao/NFeRecepcao2.asmx");
                wsHomologacao.Add("SVRS;NFERETRECEPCAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeRetRecepcao/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("SVRS;NFECANCELAMENTO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeCancelamento/NfeCancelamento2.asmx");
                wsHomologacao.Add("SVRS;NFEINUTILIZACAO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx");
                wsHomologacao.Add("SVRS;NFECONSULTANF2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx");
                wsHomologacao.Add("SVRS;NFESTATUSSERVICO2;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx");
                wsHomologacao.Add("SVRS;NFERECEPCAOEVENTO;https://homologacao.nfe.sefazvirtual.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx");
                wsHomologacao.Add("SCAN;NFERECEPCAO2;https://hom.nfe.fazenda.gov.br/SCAN/NfeRecepcao2/NfeRecepcao2.asmx");
                wsHomologacao.Add("SCAN;NFERETRECEPCAO2;https://hom.nfe.fazenda.gov.br/SCAN/NfeRetRecepcao2/NfeRetRecepcao2.asmx");
                wsHomologacao.Add("SCAN;NFECANCELAMENTO2;https://hom.nfe.fazenda.gov.br/SCAN/NfeCancelamento2/NfeCancelamento2.asmx");
                wsHomologacao.Add("SCAN;NFEINUTILIZACAO2;https://hom.nfe.fazenda.gov.br/SCAN/NfeInutilizacao2/NfeInutilizacao2.asmx");
                wsHomologacao.Add("SCAN;NFECONSULTANF2;https://hom.nfe.fazenda.gov.br/SCAN/NfeConsulta2/NfeConsulta2.asmx");
                wsHomologacao.Add("SCAN;NFESTATUSSERVICO2;https://hom.nfe.fazenda.gov.br/SCAN/NfeStatusServico2/NfeStatusServico2.asmx");
                wsHomologacao.Add("AN;NFERECEPCAOEVENTO;https://hom.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                wsHomologacao.Add("AN;NFECONSULTADEST2;https://hom.nfe.fazenda.gov.br/NFeConsultaDest/NFeConsultaDest.asmx");
                wsHomologacao.Add("AN;NFEDOWNLOADNF;https://hom.nfe.fazenda.gov.br/NfeDownloadNF/NfeDownloadNF.asmx");
                wsHomologacao.Add("AN;NFEDISTRIBUICAODFE;https://hom.nfe.fazenda.gov.br/NFeDistribuicaoDFe/NFeDistribuicaoDFe.asmx");
                wsHomologacao.Add("AN;CTEDISTRIBUICAODFE;https://hom1.cte.fazenda.gov.br/CTeDistribuicaoDFe/CTeDistribuicaoDFe.asmx");
                wsHomologacao.Add("RN;NFECONSULTACADASTRO2;https://webservice.set.rn.gov.br/projetonfehomolog/set_nfe/servicos/CadConsultaCadastroWS.asmx");
                wsHomologacao.Add("DPEC;RECEPCAODPEC;https://hom.nfe.fazenda.gov.br/SCERecepcaoRFB/SCERecepcaoRFB.asmx");
                wsHomologacao.Add("DPEC;CONSULTADPEC;https://hom.nfe.fazenda.gov.br/SCEConsultaRFB/SCEConsultaRFB.asmx");
                wsHomologacao.Add("AN;RECEPCAOEVENTOAN;https://hom.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx");
                // As in production, the MDFe homologation entries use the SP region key.
                wsHomologacao.Add("SP;MDFERECEPCAO;https://mdfe-homologacao.svrs.rs.gov.br/ws/mdferecepcao/MDFeRecepcao.asmx");
                wsHomologacao.Add("SP;MDFERECEPCAOSINC;https://mdfe-homologacao.svrs.rs.gov.br/ws/MDFeRecepcaoSinc/MDFeRecepcaoSinc.asmx");
                wsHomologacao.Add("SP;MDFERETRECEPCAO;https://mdfe-homologacao.svrs.rs.gov.br/ws/mdferetrecepcao/MDFeRetRecepcao.asmx");
                wsHomologacao.Add("SP;MDFERECEPCAOEVENTO;https://mdfe-homologacao.svrs.rs.gov.br/ws/mdferecepcaoevento/MDFeRecepcaoEvento.asmx");
                wsHomologacao.Add("SP;MDFECONSULTA;https://mdfe-homologacao.svrs.rs.gov.br/ws/mdfeconsulta/MDFeConsulta.asmx");
                wsHomologacao.Add("SP;MDFESTATUSSERVICO;https://mdfe-homologacao.svrs.rs.gov.br/ws/mdfestatusservico/MDFeStatusServico.asmx");
                wsHomologacao.Add("PEDERNEIRAS;WSENTRADA;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("PEDERNEIRAS;WSSAIDA;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSSaida");
                wsHomologacao.Add("PEDERNEIRAS;WSUTIL;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSUtil");
                wsHomologacao.Add("PEDERNEIRAS;WSENTRADACANCELAR;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("PEDERNEIRAS;WSCONSULTARATIVIDADES;http://portal.pederneiras.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("MATAO;WSENTRADA;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("MATAO;WSSAIDA;http://nfe.matao.sp.gov.br:8080/tbw/services/WSSaida");
                wsHomologacao.Add("MATAO;WSUTIL;http://nfe.matao.sp.gov.br:8080/tbw/services/WSUtil");
                wsHomologacao.Add("MATAO;WSENTRADACANCELAR;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("MATAO;WSCONSULTARATIVIDADES;http://nfe.matao.sp.gov.br:8080/tbw/services/WSEntrada");
                wsHomologacao.Add("PIRATININGA;CANCELARNFSE;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;CONSULTARLOTERPS;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;CONSULTARNFSEPORRPS;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;CONSULTARNFSESERVICOPRESTADO;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;GERARNFSE;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;RECEPCIONARLOTERPS;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;RECEPCIONARLOTERPSSINCRONO;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                wsHomologacao.Add("PIRATININGA;SUBSTITUIRNFSE;http://fi1.fiorilli.com.br:5663/IssWeb-ejb/IssWebWS/IssWebWS");
                // The eSocial and REINF homologation entries reuse the production service names.
                // The same UrlWS lookup therefore returns the other host when TipoAmbiente
                // changes.
                wsHomologacao.Add("AN;ESOCIALENVIARLOTE;https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc");
                wsHomologacao.Add("AN;ESOCIALCONSULTARLOTE;https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc");
                wsHomologacao.Add("AN;REINFENVIARLOTE;https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/RecepcaoLoteReinf.svc");
                wsHomologacao.Add("AN;REINFCONSULTARLOTE;https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/ConsultasReinf.svc");
                wsHomologacao.Add("AN;RESTREINFENVIARLOTE;https://pre-reinf.receita.economia.gov.br");
                wsHomologacao.Add("AN;RESTREINFCONSULTARLOTE;https://pre-reinf.receita.economia.gov.br");
                wsHomologacao.Add("AN;RESTREINFCONSULTARRECIBO;https://pre-reinf.receita.economia.gov.br");
                wsHomologacao.Add("BAURU;GERARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
                wsHomologacao.Add("BAURU;CANCELARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
                wsHomologacao.Add("BAURU;CONSULTARNFSE;http://tbhomologacao.bauru.sp.gov.br:80/services/Abrasf23");
            }
            // Reuses the homologation field object in the same way as production, so earlier
            // references see the refill.
            urls = fUrlWSHom;
            urls.Clear();
            foreach (string s in wsHomologacao)
            {
                arr = s.Split(';');
                try
                {
                    Dictionary<string, string> url;
                    // Only in the homologation table, NFECONSULTAPROTOCOLO2 lines are stored under
                    // NFECONSULTANF2. A file using either name fills the same entry, and if both
                    // appear for one region the earlier line wins. The production loop does no
                    // such renaming.
                    string servico = arr[1] == "NFECONSULTAPROTOCOLO2" ? "NFECONSULTANF2" : arr[1];

                    if (!(urls.ContainsKey(servico)))
                    {
                        url = new Dictionary<string, string>();
                        urls.Add(servico, url);
                    }
                    else
                        urls.TryGetValue(servico, out url);

                    if (!url.ContainsKey(arr[0]))
                    {
                        url.Add(arr[0], arr[2]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds an RSACryptoServiceProvider on the certificate's existing key container,
        /// supplying SenhaCertificado as the key password. Returns null when there is no
        /// certificate or no password.
        /// </summary>
        private RSACryptoServiceProvider PrepararCertificadoA3(X509Certificate2 cert)
        {
            RSACryptoServiceProvider RSAprov = null;
            if ((cert != null) && (SenhaCertificado != null && SenhaCertificado != ""))
            {
                // The direct cast throws InvalidCastException when the public key is not a CSP
                // key; the null check covers only a null key.
                var publicKey = (ICspAsymmetricAlgorithm)cert.PublicKey.Key;
                if (publicKey == null)
                    throw new Exception("Sem acesso a chave pública!");
                // The password is copied character by character into a SecureString because
                // CspParameters.KeyPassword takes that type.
                SecureString senha = new SecureString();
                foreach (char c in SenhaCertificado)
                {
                    senha.AppendChar(c);
                }
                // If the private key is not a CSP key, the as-cast yields null, and reading its
                // container info below throws NullReferenceException.
                var privateKey = cert.PrivateKey as ICspAsymmetricAlgorithm;
                // Provider name and type come from the private key, and the container name from
                // the public key's info. UseExistingKey forbids generating a new key, NoPrompt
                // suppresses any user interface, and KeyNumber.Signature selects the signature key
                // pair.
                CspParameters RSAparam = new CspParameters()
                {
                    ProviderName = privateKey.CspKeyContainerInfo.ProviderName,
                    ProviderType = privateKey.CspKeyContainerInfo.ProviderType,
                    KeyContainerName = publicKey.CspKeyContainerInfo.KeyContainerName,
                    KeyPassword = senha,
                    KeyNumber = (int)KeyNumber.Signature,
                    Flags = CspProviderFlags.UseDefaultKeyContainer | CspProviderFlags.UseExistingKey | CspProviderFlags.NoPrompt
                };
                // With UseExistingKey, a container that does not exist makes this constructor
                // throw. Because this runs inside the Certificado getter, that exception comes out
                // of a plain property read.
                RSAprov = new RSACryptoServiceProvider(RSAparam);
            }
            return RSAprov;
        }

        /// <summary>
        /// A null or empty thumbprint falls back to the subject search; otherwise the subject is
        /// ignored. The result is only returned and is not stored in the Certificado cache.
        /// </summary>
        public X509Certificate2 CarregarCertificado(string pSubject, string pThumbPrint)
        {
            if (pThumbPrint == "" || pThumbPrint == null)
                return CarregaCertificadoBySubject(pSubject);
            return CarregaCertificadoByThumbPrint(pThumbPrint);
        }

        public X509Certificate2 CarregaCertificadoBySubject(string pSubject)
        {
            // Subject search uses FindBySubjectName with chain validation. When several
            // certificates match, the first in store order is taken.
            X509Certificate2Collection collection = BuscaCertificado(X509FindType.FindBySubjectName, pSubject);
            if (collection.Count == 0)
                return null;

            // Records the found thumbprint without clearing fCertificado or fRSA, unlike the
            // CertificadoThumbPrint setter. An already cached certificate therefore stays in use
            // until a cache-clearing step runs.
            fCertificadoThumbPrint = collection[0].Thumbprint;

            return collection[0];
        }

        public X509Certificate2 CarregaCertificadoByThumbPrint(string pThumbPrint)
        {
            // The collection is either the exact match or the time-valid fallback from
            // BuscaCertificado; the loop below keeps only a real match.
            X509Certificate2Collection collection = BuscaCertificado(X509FindType.FindByThumbprint, pThumbPrint);
            if (collection.Count == 0)
                return null;

            foreach (X509Certificate2 certificate in collection)
            {
                // Both sides are normalized the same way as in BuscaCertificado, so separators and
                // letter case in the caller's value do not matter; "ab:cd" matches a certificate
                // whose thumbprint is ABCD.
                var thumbCertificado = Regex.Replace(certificate.Thumbprint, @"[^\da-fA-F]", string.Empty).ToUpper();
                var thumbInformado = Regex.Replace(pThumbPrint, @"[^\da-fA-F]", string.Empty).ToUpper();
                if (thumbCertificado == thumbInformado)
                {
                    // Stores the caller's original text, not the normalized form.
                    fCertificadoThumbPrint = pThumbPrint;
                    return certificate;
                }
            }
            // Reached when only fallback certificates came back and none had the requested
            // thumbprint.
            return null;
        }

        /// <summary>
        /// Signs the ASCII bytes of pDado with RSA over SHA-1 and returns the signature as Base64.
        /// Returns null when no certificate is loaded.
        /// </summary>
        public string AssinarDado(string pDado)
        {
            X509Certificate2 cert = this.Certificado;
            if (cert != null)
            {
                // Uses the certificate's PrivateKey directly, not fRSA. The cast throws
                // InvalidCastException when that key is not an RSACryptoServiceProvider.
                RSACryptoServiceProvider Key = (RSACryptoServiceProvider)cert.PrivateKey;
                // ASCII encoding turns each non-ASCII character into '?'. Two inputs that differ
                // only in such characters therefore get the same signature.
                byte[] dataBytes = Encoding.ASCII.GetBytes(pDado);
                return Convert.ToBase64String(Key.SignData(dataBytes, new SHA1CryptoServiceProvider()));
            }
            return null;
        }

        /// <summary>
        /// Signs an XML string with an enveloped RSA-SHA1 signature and SHA-1 digest. Returns the
        /// root element with the Signature appended as its last child, or null when no certificate
        /// is available. Malformed input throws from LoadXml.
        /// </summary>
        public XmlNode AssinarXML(string pArquivo)
        {
            // Reading Certificado first is needed: the getter is what builds fRSA, which the next
            // line reads.
            X509Certificate2 cert = this.Certificado;
            if (cert != null)
            {
                // When a password produced fRSA, it is the signing key; otherwise the
                // certificate's own PrivateKey is used.
                AsymmetricAlgorithm privateKeyA3 = fRSA;

                // Create a new XML document.
                XmlDocument doc = new XmlDocument();
                // xmlArq is parsed without whitespace preservation, so insignificant whitespace is
                // gone before the text is copied into doc. The signature covers that compacted
                // form.
                XmlDocument xmlArq = new XmlDocument();
                xmlArq.LoadXml(pArquivo);
                // PreserveWhitespace is set before InnerXml is assigned, so doc keeps the copied
                // text exactly and the digest matches what is returned.
                doc.PreserveWhitespace = true;

                doc.InnerXml = xmlArq.OuterXml;

                // Create a SignedXml object.
                SignedXml signedXml = new SignedXml(doc);

                // Add the key to the SignedXml document.
                if (privateKeyA3 == null)
                    signedXml.SigningKey = cert.PrivateKey;
                else
                    signedXml.SigningKey = privateKeyA3;

                // SHA-1 is used for the signature method here and, below, for the reference
                // digest.
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                // Create a reference to be signed.
                Reference reference = new Reference();
                // Only the root's first child is considered as the signed element. Because
                // whitespace was dropped, this is normally its first element.
                XmlNode elemAssinado = doc.DocumentElement.FirstChild;
                string uri = "";
                // Only an attribute named exactly Id counts. Example: <NFe><infNFe
                // Id="NFe1">…</infNFe></NFe> gives the URI "#NFe1". Without an Id, the URI stays
                // empty and the whole document is referenced.
                if ((elemAssinado != null) && (elemAssinado.Attributes != null) && (elemAssinado.Attributes.Count > 0) && (elemAssinado.Attributes.GetNamedItem("Id") != null))
                {
                    uri = "#" + elemAssinado.Attributes.GetNamedItem("Id").InnerText;
                }
                reference.Uri = uri;

                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;

                // Add an enveloped transformation to the reference.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                // The enveloped transform comes first and removes the Signature from the digest
                // input; C14N then canonicalizes what remains.
                reference.AddTransform(new XmlDsigC14NTransform());

                // Add the reference to the SignedXml object.
                signedXml.AddReference(reference);

                // KeyInfo embeds the certificate, which is what VerificaAssinatura reads back to
                // check a signature.
                var keyInfo = new KeyInfo();
                var clause = new KeyInfoX509Data(cert);
                keyInfo.AddClause(clause);

                signedXml.KeyInfo = keyInfo;

                // Compute the signature.
                signedXml.ComputeSignature();

                // Append the element to the XML document.
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
                // Returns the root of a new document built inside this method; the caller's string
                // is not changed.
                return doc.DocumentElement;
            }
            return null;
        }

        /// <summary>
        /// Same steps as AssinarXML but with RSA-SHA256 and a SHA-256 digest. It always signs with
        /// GetRSAPrivateKey, so fRSA is never used here even when a password is set.
        /// </summary>
        public XmlNode AssinarXML256(string pArquivo)
        {
            X509Certificate2 cert = this.Certificado;
            if (cert != null)
            {
                // GetRSAPrivateKey returns null when the certificate has no RSA private key, and
                // ComputeSignature then fails for lack of a signing key.
                RSA key = cert.GetRSAPrivateKey();

                // Create a new XML document.
                XmlDocument doc = new XmlDocument();
                XmlDocument xmlArq = new XmlDocument();
                xmlArq.LoadXml(pArquivo);
                doc.PreserveWhitespace = true;

                doc.InnerXml = xmlArq.OuterXml;

                // Create a SignedXml object.
                SignedXml signedXml = new SignedXml(doc);

                // Add the key to the SignedXml document.
                signedXml.SigningKey = key;

                // Both the signature method and, below, the digest method are SHA-256, unlike
                // AssinarXML.
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

                // Create a reference to be signed.
                Reference reference = new Reference();
                XmlNode elemAssinado = doc.DocumentElement.FirstChild;
                string uri = "";
                // Also accepts a lowercase id attribute. The Id check below runs second, so when
                // both exist Id wins: <infEvento id="A" Id="B"> yields "#B".
                if ((elemAssinado != null) && (elemAssinado.Attributes != null) && (elemAssinado.Attributes.Count > 0) && (elemAssinado.Attributes.GetNamedItem("id") != null))
                {
                    uri = "#" + elemAssinado.Attributes.GetNamedItem("id").InnerText;
                }
                if ((elemAssinado != null) && (elemAssinado.Attributes != null) && (elemAssinado.Attributes.Count > 0) && (elemAssinado.Attributes.GetNamedItem("Id") != null))
                {
                    uri = "#" + elemAssinado.Attributes.GetNamedItem("Id").InnerText;
                }
                // With neither attribute present, the URI is empty and the whole document is
                // digested.
                reference.Uri = uri;

                // Add an enveloped transformation to the reference.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigC14NTransform());
                reference.DigestMethod = SignedXml.XmlDsigSHA256Url;

                // Add the reference to the SignedXml object.
                signedXml.AddReference(reference);

                var keyInfo = new KeyInfo();
                var clause = new KeyInfoX509Data(cert);
                keyInfo.AddClause(clause);

                signedXml.KeyInfo = keyInfo;

                // Compute the signature.
                signedXml.ComputeSignature();

                // Append the element to the XML document.
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
                // As with AssinarXML, a root element of a new document is returned with the
                // Signature as its last child.
                return doc.DocumentElement;
            }
            return null;
        }

        /// <summary>
        /// SHA-256 signing whose reference always covers the whole document, whatever Id attributes
        /// the root's children carry.
        /// </summary>
        public XmlNode AssinarXML256SemURI(string pArquivo)
        {
            X509Certificate2 cert = this.Certificado;
            if (cert != null)
            {
                RSA key = cert.GetRSAPrivateKey();

                // Create a new XML document.
                XmlDocument doc = new XmlDocument();
                XmlDocument xmlArq = new XmlDocument();
                xmlArq.LoadXml(pArquivo);
                doc.PreserveWhitespace = true;

                doc.InnerXml = xmlArq.OuterXml;

                // Create a SignedXml object.
                SignedXml signedXml = new SignedXml(doc);

                // Add the key to the SignedXml document.
                signedXml.SigningKey = key;

                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

                // Create a reference to be signed.
                Reference reference = new Reference();
                // An empty URI makes the digest cover the entire document; the enveloped transform
                // removes the signature itself from that input.
                reference.Uri = "";

                // Add an enveloped transformation to the reference.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigC14NTransform());
                reference.DigestMethod = SignedXml.XmlDsigSHA256Url;

                // Add the reference to the SignedXml object.
                signedXml.AddReference(reference);

                var keyInfo = new KeyInfo();
                var clause = new KeyInfoX509Data(cert);
                keyInfo.AddClause(clause);

                signedXml.KeyInfo = keyInfo;

                // Compute the signature.
                signedXml.ComputeSignature();

                // Append the element to the XML document.
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
                return doc.DocumentElement;
            }
            return null;
        }

        /// <summary>
        /// Validates pXml against one XSD file and returns true only when validation reports
        /// neither errors nor warnings; the messages stay in ListaErros. When pNS is null or empty,
        /// the XSD's targetNamespace is used instead.
        /// </summary>
        public bool ValidarXML(string pXml, string pXSDFilename, string pNS)
        {
            if ((pNS == null) || (pNS == ""))
            {
                XmlDocument doc = new XmlDocument();
                // The schema file is parsed here only to read targetNamespace from its root
                // element.
                doc.Load(pXSDFilename);
                XmlAttribute TargetNameSpace = doc.DocumentElement.Attributes["targetNamespace"];
                if (TargetNameSpace != null)
                    pNS = TargetNameSpace.Value;
            }
            // If the namespace is still an empty string, nothing is validated, false is returned
            // and ListaErros keeps its old contents.
            if (pNS != "")
            {
                // A fresh settings object per call, so schemas and handlers do not pile up between
                // calls.
                XmlReaderSettings settings = new XmlReaderSettings();
                // The reader is disposed right after Schemas.Add has loaded the schema from it.
                using (XmlTextReader xsd = new XmlTextReader(pXSDFilename))
                    settings.Schemas.Add(pNS, xsd);
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(pXml);
                // Validation runs over an XmlNodeReader on the parsed document. A malformed pXml
                // throws at LoadXml before any message is recorded.
                XmlReader reader = XmlReader.Create(new XmlNodeReader(xDoc), settings);
                // Cleared just before reading, so messages from a previous call cannot change this
                // result.
                ListaErros.Clear();
                while (reader.Read()) ;
                reader.Close();
                // Reading every node is what drives validation; the callback fills ListaErros, and
                // its count decides the result.
                return (ListaErros.Count() == 0);
            }
            return false;
        }

        /// <summary>
        /// Drops both cached keys and rebuilds both URL tables from the files or the built-in
        /// lists. The thumbprint, password and store choice are kept, so the next Certificado read
        /// reloads the certificate with them. The returned text is a fixed message.
        /// </summary>
        public string RecarregaAmbiente()
        {
            fCertificado = null;
            fRSA = null;
            // CarregarWsUrls clears the same dictionaries, so entries missing from a changed file
            // disappear after this call.
            CarregarWsUrls();
            return "AMBIENTE RECARREGADO!";
        }

        /// <summary>
        /// Método para verificar a assinatura do XML
        /// </summary>
        /// <param name="pArquivo">Arquivo a ser verificado</param>
        /// <param name="txtSignXML">Valor retornado pelo método com a Assinatura para confirmar a assinatura</param>
        /// <returns>True ou False</returns>
        public bool VerificaAssinatura(string pArquivo, ref string txtSignXML)
        {
            // Checks the first Signature element against the first certificate in its KeyInfo.
            // Returns false only when the document has no Signature element; other problems throw.
            XmlDocument doc = new XmlDocument();

            //Carregando o xml passado como parãmetro
            doc.LoadXml(pArquivo);
            SignedXml signedXml = new SignedXml(doc);
            // GetElementsByTagName matches the qualified name, so only an unprefixed Signature
            // element is found; with several, the first in document order is used.
            XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
            // txtSignXML is filled before the check, so it holds the Signature XML even when the
            // result is false.
            if (nodeList.Count == 0)
                return false;

            //Populando a string de retorno
            txtSignXML = ((XmlElement)nodeList[0]).OuterXml;

            //carregando a tag de assinatura do documento
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // carregando o certificado do documento
            IEnumerator enumerator = signedXml.KeyInfo.GetEnumerator();
            // Assumes the first KeyInfo clause is X509 data. Another clause type makes the cast
            // throw, and an empty KeyInfo makes Current throw.
            enumerator.MoveNext();
            // Only the first certificate of that clause is used. CheckSignature with
            // verifySignatureOnly false also checks that this certificate is valid, so a correct
            // signature from an expired or untrusted certificate returns false.
            X509Certificate2 certificate = (X509Certificate2)((KeyInfoX509Data)enumerator.Current).Certificates[0];

            //retorna TRUE para documento assinado
            // ou FALSE para documento não assinado
            return signedXml.CheckSignature(certificate, false);

        }

        /// <summary>
        /// Returns a 14-character value from the certificate extension whose formatted text has a
        /// line starting with 2.16.76.1.3.3, or an empty string when no such line exists. Without
        /// an argument it uses Certificado, and a null certificate there throws
        /// NullReferenceException.
        /// </summary>
        public string GetCNPJCertificado(X509Certificate2 cert = null)
        {
            string CNPJ = string.Empty;
            if (cert == null) cert = this.Certificado;

            //Retorna a lista de extensões do certificado
            X509ExtensionEnumerator extensions = cert.Extensions.GetEnumerator();

            //Percorre a lista de extenções para encontrar a extensão do CNPJ (objId = 2.16.76.1.3.3)
            while (extensions.MoveNext())
            {
                //Quebra a extenção em várias linhas
                string[] parameters = extensions.Current.Format(true)
                    .Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                //Formata cada linha um a um procurando o código referente ao CNPJ (2.16.76.1.3.3)
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Format(true) renders each extension as multi-line text, and only lines
                    // beginning with that identifier are examined.
                    if (parameters[i].Trim().StartsWith("2.16.76.1.3.3"))
                    {
                        // Takes the text after the first '=' and splits it on single spaces into
                        // hex tokens.
                        string[] octetos = parameters[i].Substring(parameters[i].IndexOf('=') + 1)
                                                       .Split(' ');

                        // Skips the first two tokens and converts the next 14 to bytes. Fewer than
                        // 16 tokens throws IndexOutOfRangeException, and a non-hex token throws
                        // FormatException.
                        byte[] resultado = new byte[14];
                        for (int j = 0; j < resultado.Length; j++)
                        {
                            resultado[j] = Convert.ToByte(octetos[j + 2], 16);
                        }
                        // The bytes are decoded as UTF-8; hex tokens 31 32 33 become "123".
                        CNPJ = System.Text.Encoding.UTF8.GetString(resultado);
                        break;
                    }
                }
                // Stops scanning further extensions once a value has been found.
                if (!String.IsNullOrEmpty(CNPJ))
                {
                    break;
                }
            }

            return CNPJ; 
        }

        //formata o resultado do teste de se o certificado é aceito para assinatura
        public XmlNode ListarCertificados()
        {
            // Lists each certificate with a private key that is time-valid in the store chosen by
            // CertificadoMaquina. The output is an XML document
            // ListaCertificados/Certificados/Certificado, with Subject, FriendlyName, Thumbprint,
            // validity dates, Provider and CNPJ for each entry.
            X509Store store;
            if (fCertificadoMaquina)
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            else
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);

            // validOnly is false, so only the current time is checked, not the chain. This list
            // can therefore include certificates that CarregaCertificadoBySubject would reject.
            X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindByTimeValid, System.DateTime.Now, false);
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            XmlNode root = doc.CreateElement("ListaCertificados");
            doc.AppendChild(root);

            XmlNode certificados = doc.CreateElement("Certificados");
            XmlNode certificado, node;
            XmlAttribute attr;
            foreach (X509Certificate2 cert in collection)
            {
                // Certificates without a private key are left out, because they cannot sign.
                if (cert.HasPrivateKey)
                {
                    certificado = doc.CreateElement("Certificado");

                    node = doc.CreateElement("Subject");
                    node.AppendChild(doc.CreateTextNode(cert.Subject));
                    certificado.AppendChild(node);

                    node = doc.CreateElement("FriendlyName");
                    node.AppendChild(doc.CreateTextNode(cert.FriendlyName));
                    certificado.AppendChild(node);

                    node = doc.CreateElement("Thumbprint");
                    node.AppendChild(doc.CreateTextNode(cert.Thumbprint));
                    certificado.AppendChild(node);

                    node = doc.CreateElement("ValidFrom");
                    // Dates use the invariant culture, so the text does not depend on the
                    // machine's regional settings.
                    node.AppendChild(doc.CreateTextNode(cert.NotBefore.ToString("dd/MM/yyyy hh:mm:ss", CultureInfo.InvariantCulture)));
                    certificado.AppendChild(node);

                    node = doc.CreateElement("ValidUntil");
                    node.AppendChild(doc.CreateTextNode(cert.NotAfter.ToString("dd/MM/yyyy hh:mm:ss", CultureInfo.InvariantCulture)));
                    certificado.AppendChild(node);

                    ICspAsymmetricAlgorithm chavePrivada;
                    // Reading PrivateKey can throw, for example when the key cannot be opened.
                    // Such certificates are still listed, with the placeholder provider below.
                    try
                    {
                        chavePrivada = cert.PrivateKey as ICspAsymmetricAlgorithm;
                    }
                    catch (Exception)
                    {
                        chavePrivada = null;
                    }
                    // A key that is not a CSP key also makes the as-cast null and leads to the
                    // placeholder branch.
                    if (chavePrivada != null)
                    {
                        node = doc.CreateElement("Provider");
                        attr = doc.CreateAttribute("name");
                        attr.Value = chavePrivada.CspKeyContainerInfo.ProviderName;
                        node.Attributes.Append(attr);
                        attr = doc.CreateAttribute("type");
                        attr.Value = chavePrivada.CspKeyContainerInfo.ProviderType.ToString();
                        node.Attributes.Append(attr);
                        certificado.AppendChild(node);
                        
                        node = doc.CreateElement("CNPJ");
                        node.AppendChild(doc.CreateTextNode(this.GetCNPJCertificado(cert)));
                        certificado.AppendChild(node);
                    }
                    else
                    {
                        // Placeholder provider with name "sem provider" and type "0", so every
                        // listed certificate has a Provider element.
                        node = doc.CreateElement("Provider");

                        attr = doc.CreateAttribute("name");
                        attr.Value = "sem provider";
                        node.Attributes.Append(attr);
                        attr = doc.CreateAttribute("type");
                        attr.Value = "0";
                        node.Attributes.Append(attr);
                        certificado.AppendChild(node);

                        node = doc.CreateElement("CNPJ");
                        // GetCNPJCertificado runs outside any try, so an exception there aborts
                        // the whole listing rather than one entry.
                        node.AppendChild(doc.CreateTextNode(this.GetCNPJCertificado(cert)));
                        certificado.AppendChild(node);
                    }
                   
                    certificados.AppendChild(certificado);
                }
            }
            root.AppendChild(certificados);
            // Returns the XmlDocument itself, whose single child is ListaCertificados.
            return doc;
        }

        /// <summary>
        /// Método para verificar se o método solicitado existe na lista de serviços
        /// </summary>
        /// <param name="pNomeMetodo">Nome do método solicitado</param>
        /// <returns>True ou False para usar o método</returns>
        public bool ExisteMetodo(string pNomeMetodo)
        {
            // Exact, case-sensitive key match using the dictionary's default comparer; it returns
            // false until something has been added to ListaServicos.
            return ListaServicos.ContainsKey(pNomeMetodo);
        }

        /// <summary>
        /// Método que levanta a versão do servidor
        /// </summary>
        /// <returns>Retorna a versão do servidor</returns>
        public string Versao()
        {
            // Returns whatever AlveRelServer.Versao returns.
            return AlveRelServer.Versao();
        }

    }
}
