// Mensagens da NFS-e ABRASF trocadas com o IssWebWS. O conteúdo de cada uma segue inteiro, como veio,
// de modo que o XML do chamador chega ao serviço e a resposta do serviço volta ao chamador.
using System.Xml;
using System.Xml.Serialization;

namespace BibliotecaLorrelinAlveRel.NFSeAbrasfService
{
    /// <summary>
    /// Base of every ABRASF message. It has no named members, so XmlSerializer captures the root's
    /// attributes and its child elements and writes them back. The caller's XML reaches the service
    /// without a typed model.
    /// </summary>
    public abstract class MensagemAbrasf
    {
        /// <summary>
        /// Declared const because attribute arguments must be compile-time constants. Every XmlRoot
        /// here and the XmlElement attributes in IssWebWS use it.
        /// </summary>
        public const string Namespace = "http://www.abrasf.org.br/nfse.xsd";

        /// <summary>
        /// On read, collects every attribute of the message root. On write, emits them again on the
        /// root.
        /// </summary>
        [XmlAnyAttribute]
        public XmlAttribute[] Atributos;

        /// <summary>
        /// Collects the root's child elements in document order. A null or empty array writes a
        /// root with no child elements.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Conteudo;
    }

    /// <summary>
    /// In IssWebWS calls, the element name and namespace come from the parameter's XmlElement
    /// attribute. This XmlRoot applies when the type is serialized on its own, and then gives a
    /// root named after the class in the ABRASF namespace.
    /// </summary>
    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class CancelarNfseEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class CancelarNfseResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarLoteRpsEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarLoteRpsResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class SubstituirNfseEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class SubstituirNfseResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class EnviarLoteRpsSincronoEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class EnviarLoteRpsSincronoResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class EnviarLoteRpsEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class EnviarLoteRpsResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class GerarNfseEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class GerarNfseResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarNfseServicoPrestadoEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarNfseServicoPrestadoResposta : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarNfseRpsEnvio : MensagemAbrasf { }

    [XmlRoot(Namespace = Namespace, IsNullable = false)]
    public class ConsultarNfseRpsResposta : MensagemAbrasf { }
}
