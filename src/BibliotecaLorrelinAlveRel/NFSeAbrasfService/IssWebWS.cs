// Cliente do serviço IssWebWS da NFS-e no padrão ABRASF (SOAP 1.1): cada operação leva a mensagem
// ABRASF, o usuário e a senha do contribuinte.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFSeAbrasfService
{
    [WebServiceBinding(Name = "IssWebWSPortBinding", Namespace = "http://ws.issweb.fiorilli.com.br/")]
    public class IssWebWS : SoapHttpClientProtocol
    {
        /// <summary>
        /// SoapVersion is not set, so calls use the SOAP 1.1 default. Assign Url to replace the
        /// default endpoint.
        /// </summary>
        public IssWebWS()
        {
            Url = "http://179.127.59.251:5661/IssWeb-ejb/IssWebWS/IssWebWS";
        }

        /// <summary>
        /// An empty action string sends an empty SOAPAction. Wrapped style builds a cancelarNfse
        /// element in the request namespace holding three children in order: the message, named
        /// after its parameter in the ABRASF namespace, then unqualified username and password
        /// elements. Renaming any parameter renames its element on the wire. The response is read
        /// from the default cancelarNfseResponse wrapper.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("CancelarNfseResposta", Namespace = MensagemAbrasf.Namespace)]
        public CancelarNfseResposta cancelarNfse([XmlElement(Namespace = MensagemAbrasf.Namespace)] CancelarNfseEnvio CancelarNfseEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // The array order must follow the parameter order, because Invoke maps the values by
            // position. The message's captured attributes and child elements are written unchanged
            // under CancelarNfseEnvio.
            object[] results = Invoke("cancelarNfse", new object[] { CancelarNfseEnvio, username, password });
            // Holds the attributes and child elements the service put inside CancelarNfseResposta,
            // left raw for the caller to read.
            return (CancelarNfseResposta)results[0];
        }

        /// <summary>
        /// The wire operation is consultarLoteRps, taken from the method name. Its three child
        /// elements follow the same layout as cancelarNfse.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("ConsultarLoteRpsResposta", Namespace = MensagemAbrasf.Namespace)]
        public ConsultarLoteRpsResposta consultarLoteRps([XmlElement(Namespace = MensagemAbrasf.Namespace)] ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // The credentials travel as plain elements beside the message in every call. The
            // message is not signed or wrapped here.
            object[] results = Invoke("consultarLoteRps", new object[] { ConsultarLoteRpsEnvio, username, password });
            return (ConsultarLoteRpsResposta)results[0];
        }

        /// <summary>
        /// The substitution message is sent as is. Any cancellation or replacement details must
        /// already be inside SubstituirNfseEnvio's child elements.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("SubstituirNfseResposta", Namespace = MensagemAbrasf.Namespace)]
        public SubstituirNfseResposta substituirNfse([XmlElement(Namespace = MensagemAbrasf.Namespace)] SubstituirNfseEnvio SubstituirNfseEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // The positional array must keep the message first and then username and password,
            // matching the parameter list.
            object[] results = Invoke("substituirNfse", new object[] { SubstituirNfseEnvio, username, password });
            return (SubstituirNfseResposta)results[0];
        }

        /// <summary>
        /// The wrapper element is recepcionarLoteRpsSincrono, from the method name, while the
        /// message element is EnviarLoteRpsSincronoEnvio, from the parameter name. Renaming either
        /// one changes the request the server receives.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("EnviarLoteRpsSincronoResposta", Namespace = MensagemAbrasf.Namespace)]
        public EnviarLoteRpsSincronoResposta recepcionarLoteRpsSincrono([XmlElement(Namespace = MensagemAbrasf.Namespace)] EnviarLoteRpsSincronoEnvio EnviarLoteRpsSincronoEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // Returns within one call. The response element is EnviarLoteRpsSincronoResposta in
            // the ABRASF namespace.
            object[] results = Invoke("recepcionarLoteRpsSincrono", new object[] { EnviarLoteRpsSincronoEnvio, username, password });
            return (EnviarLoteRpsSincronoResposta)results[0];
        }

        /// <summary>
        /// This is the recepcionarLoteRps operation. It differs from the synchronous one only in
        /// its wrapper name and its message types.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("EnviarLoteRpsResposta", Namespace = MensagemAbrasf.Namespace)]
        public EnviarLoteRpsResposta recepcionarLoteRps([XmlElement(Namespace = MensagemAbrasf.Namespace)] EnviarLoteRpsEnvio EnviarLoteRpsEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // The result is cast to EnviarLoteRpsResposta. A response element with another name
            // would not deserialize into it.
            object[] results = Invoke("recepcionarLoteRps", new object[] { EnviarLoteRpsEnvio, username, password });
            return (EnviarLoteRpsResposta)results[0];
        }

        /// <summary>
        /// gerarNfse follows the same Wrapped layout. It carries one GerarNfseEnvio element plus
        /// the two credential elements.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("GerarNfseResposta", Namespace = MensagemAbrasf.Namespace)]
        public GerarNfseResposta gerarNfse([XmlElement(Namespace = MensagemAbrasf.Namespace)] GerarNfseEnvio GerarNfseEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            object[] results = Invoke("gerarNfse", new object[] { GerarNfseEnvio, username, password });
            return (GerarNfseResposta)results[0];
        }

        /// <summary>
        /// The operation name and the message element name match here apart from the leading case:
        /// consultarNfseServicoPrestado and ConsultarNfseServicoPrestadoEnvio.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("ConsultarNfseServicoPrestadoResposta", Namespace = MensagemAbrasf.Namespace)]
        public ConsultarNfseServicoPrestadoResposta consultarNfseServicoPrestado([XmlElement(Namespace = MensagemAbrasf.Namespace)] ConsultarNfseServicoPrestadoEnvio ConsultarNfseServicoPrestadoEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            object[] results = Invoke("consultarNfseServicoPrestado", new object[] { ConsultarNfseServicoPrestadoEnvio, username, password });
            return (ConsultarNfseServicoPrestadoResposta)results[0];
        }

        /// <summary>
        /// The operation is consultarNfsePorRps, but its message elements are ConsultarNfseRpsEnvio
        /// and ConsultarNfseRpsResposta, without "Por". The names here must stay exactly as they
        /// are.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://ws.issweb.fiorilli.com.br/", ResponseNamespace = "http://ws.issweb.fiorilli.com.br/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("ConsultarNfseRpsResposta", Namespace = MensagemAbrasf.Namespace)]
        public ConsultarNfseRpsResposta consultarNfsePorRps([XmlElement(Namespace = MensagemAbrasf.Namespace)] ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio, [XmlElement(Form = XmlSchemaForm.Unqualified)] string username, [XmlElement(Form = XmlSchemaForm.Unqualified)] string password)
        {
            // Keeps the same positional order as the other operations.
            object[] results = Invoke("consultarNfsePorRps", new object[] { ConsultarNfseRpsEnvio, username, password });
            return (ConsultarNfseRpsResposta)results[0];
        }
    }
}
