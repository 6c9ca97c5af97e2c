/*
 * Calls the NFSe operations of the IssWebWS service, converting between XML strings and the
 * generated request and response classes. Each public method creates a proxy, optionally overrides
 * its endpoint, deserializes pXML into that operation's request type, sends it with Username and
 * Password, and serializes the typed reply back to XML. No client certificate is attached here, so
 * only Username and Password go with each request.
 */
using BibliotecaLorrelinAlveRel.NFSeAbrasfService;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;
using System;
using System.IO;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.Common
{
    internal class NFSeAbrasfServico : BaseServicosFiscoClass
    {
        /// <summary>
        /// Username and Password are passed as separate arguments on every call, so they are read
        /// at call time rather than stored in the proxy.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
        public NFSeAbrasfServico()
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiNFSeAbrasf;
        }
        protected object DeserializarXML(Type tipo, string pXML)
        {
            // XmlSerializer requires pXML's root element to match the type's root mapping,
            // otherwise Deserialize throws InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(tipo);
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            // The StreamWriter encodes the string, as UTF-8 by default, into the memory stream,
            // and Flush pushes its buffered text through.
            writer.Write(pXML);
            writer.Flush();
            // Rewinding is required because after writing, the position is at the end and
            // Deserialize would find no data.
            stream.Position = 0;
            return serializer.Deserialize(stream);
        }
        protected string SerializeObj(Type tipo, object obj)
        {
            XmlSerializer serializer = new XmlSerializer(tipo);
            MemoryStream stream = new MemoryStream();
            // Serialize writes an XML declaration and the object, and rewinding lets the reader
            // return the whole text from the start.
            serializer.Serialize(stream, obj);
            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }
        #region Métodos
        public string CancelarNFSe(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            // The cast matches the type passed to DeserializarXML, which returns an object of that
            // type.
            CancelarNfseEnvio entrada = (CancelarNfseEnvio)DeserializarXML(typeof(CancelarNfseEnvio), pXML);
            CancelarNfseResposta retorno = ws.cancelarNfse(entrada, Username, Password);

            // The reply is serialized with its own response type. The same three steps repeat in
            // every method below, with only the request type, operation and response type
            // changing.
            return SerializeObj(typeof(CancelarNfseResposta), retorno);
        }
        public string ConsultarLoteRps(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            ConsultarLoteRpsEnvio entrada = (ConsultarLoteRpsEnvio)DeserializarXML(typeof(ConsultarLoteRpsEnvio), pXML);
            ConsultarLoteRpsResposta retorno = ws.consultarLoteRps(entrada, Username, Password);

            return SerializeObj(typeof(ConsultarLoteRpsResposta), retorno);
        }
        public string SubstituirNfse(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            SubstituirNfseEnvio entrada = (SubstituirNfseEnvio)DeserializarXML(typeof(SubstituirNfseEnvio), pXML);
            SubstituirNfseResposta retorno = ws.substituirNfse(entrada, Username, Password);

            return SerializeObj(typeof(SubstituirNfseResposta), retorno);
        }
        public string RecepcionarLoteRpsSincrono(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            EnviarLoteRpsSincronoEnvio entrada = (EnviarLoteRpsSincronoEnvio)DeserializarXML(typeof(EnviarLoteRpsSincronoEnvio), pXML);
            EnviarLoteRpsSincronoResposta retorno = ws.recepcionarLoteRpsSincrono(entrada, Username, Password);

            return SerializeObj(typeof(EnviarLoteRpsSincronoResposta), retorno);
        }
        public string RecepcionarLoteRps(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            EnviarLoteRpsEnvio entrada = (EnviarLoteRpsEnvio)DeserializarXML(typeof(EnviarLoteRpsEnvio), pXML);
            EnviarLoteRpsResposta retorno = ws.recepcionarLoteRps(entrada, Username, Password);

            return SerializeObj(typeof(EnviarLoteRpsResposta), retorno);
        }
        public string GerarNfse(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            GerarNfseEnvio entrada = (GerarNfseEnvio)DeserializarXML(typeof(GerarNfseEnvio), pXML);
            GerarNfseResposta retorno = ws.gerarNfse(entrada, Username, Password);

            return SerializeObj(typeof(GerarNfseResposta), retorno);
        }
        public string ConsultarNfseServicoPrestado(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            ConsultarNfseServicoPrestadoEnvio entrada = (ConsultarNfseServicoPrestadoEnvio)DeserializarXML(typeof(ConsultarNfseServicoPrestadoEnvio), pXML);
            ConsultarNfseServicoPrestadoResposta retorno = ws.consultarNfseServicoPrestado(entrada, Username, Password);

            return SerializeObj(typeof(ConsultarNfseServicoPrestadoResposta), retorno);
        }
        public string ConsultarNfsePorRps(string pXML, string pURL = "")
        {
            IssWebWS ws = new IssWebWS();
            if (pURL != "")
                ws.Url = pURL;

            ConsultarNfseRpsEnvio entrada = (ConsultarNfseRpsEnvio)DeserializarXML(typeof(ConsultarNfseRpsEnvio), pXML);
            ConsultarNfseRpsResposta retorno = ws.consultarNfsePorRps(entrada, Username, Password);

            return SerializeObj(typeof(ConsultarNfseRpsResposta), retorno);
        }
        #endregion



    }
}
