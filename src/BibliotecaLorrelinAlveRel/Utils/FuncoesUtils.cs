/*
 * Holds the enums shared by the service clients, plus two helpers for the socket exchange.
 * MontaMensagemXML builds the XML reply sent back to the client, and CleanMessage turns a received
 * byte buffer into text.
 */
using System.Text;
using System.Xml;

namespace BibliotecaLorrelinAlveRel.Utils
{
    public static class FuncoesUtils
    {
        /// <summary>
        /// Each client constructor picks one of these values: tpFiNFe3, tpFiNFe4 or
        /// tpFiNFSeBauruAbrasf.
        /// </summary>
        public enum TpFiscoServico
        {
            tpFiBase,
            tpFiNFe3,
            tpFiNFe4,
            tpFiNFCe4,
            tpFiCTe,
            tpFiCTe4,
            tpFiMDFe,
            tpFiDFe,
            tpFiESocial,
            tpFiReInf,
            tpFiReInfRest,
            tpFiNFSe,
            tpFiNFSeAbrasf,
            tpFiNFSeBauruAbrasf
        }

        public enum TpAmbFisco
        {
            /// <summary>
            /// The numbers are explicit, so homologation is 0 and production is 1.
            /// </summary>
            tpAmbHomologacao = 0,
            tpAmbProducao = 1
        }

        public enum TpMensagemXML
        {
            tpErro,
            tpInforme
        }

        /// <summary>
        /// Monta a resposta enviada ao cliente: o tipo da mensagem e o texto, que vai escapado.
        /// </summary>
        public static string MontaMensagemXML(TpMensagemXML pTipo, string pMensagem)
        {
            // For input "a<b" the result is <?xml version="1.0"
            // encoding="utf-8"?><Mensagem><Tipo>Erro</Tipo><Texto>a&lt;b</Texto></Mensagem>.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlNode noMensagem = doc.CreateElement("Mensagem");
            doc.AppendChild(noMensagem);
            XmlNode no = doc.CreateElement("Tipo");
            // Any value other than tpErro gives "Informe".
            no.AppendChild(doc.CreateTextNode(pTipo == TpMensagemXML.tpErro ? "Erro" : "Informe"));
            noMensagem.AppendChild(no);
            no = doc.CreateElement("Texto");
            no.AppendChild(doc.CreateTextNode(pMensagem));
            noMensagem.AppendChild(no);
            return doc.OuterXml;
        }

        /// <summary>
        /// Texto recebido do socket: o buffer vem completado com zeros até ReceiveBufferSize.
        /// </summary>
        public static string CleanMessage(byte[] pMensagem)
        {
            // Every NUL is removed, including any inside the text, so "abc\0\0" becomes "abc";
            // invalid UTF-8 bytes become U+FFFD.
            return Encoding.UTF8.GetString(pMensagem).Replace("\0", "");
        }
    }
}
