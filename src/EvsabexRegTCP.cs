/*
 * Carries the parameters of one fiscal web-service request as plain settable properties:
 * connection and certificate data, document identifiers and the Reinf query fields. Several
 * setters check the value against a fixed set and throw on anything else, which leaves the stored
 * value unchanged. The Reinf setters accept the same codes and ranges as the matching properties
 * of ReinfRestServicoFisco. The constructor writes some defaults straight into backing fields, so
 * a new object starts in states that the setters themselves would reject.
 */
using System;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class EvsabexRegTCP
    {
        /// <summary>
        /// Holds the service kind in lowercase; the constructor sets it to nfe3 without going
        /// through the setter.
        /// </summary>
        private string fTipoWs;

        public string EnderecoIP { get; set; }
        public string TipoWs
        {
            get => fTipoWs;
            set
            {
                // Matching runs on the lowercased value, so NFe4 is accepted and stored as nfe4; a
                // null value throws NullReferenceException from ToLower before any case is tested.
                switch (value.ToLower())
                {
                    case "nfe3":
                    case "nfe4":
                    case "nfce4":
                    case "cte4":
                    case "mdfe":
                    case "cte":
                    case "dfe":
                    case "esocial":
                    case "smarapd":
                    case "reinf":
                    case "reinfrest":
                    case "nfseabrasf":
                    case "nfse-bru-abrasf":
                        fTipoWs = value.ToLower();
                        break;
                    default:
                        // Any kind outside the list throws here, so the previous fTipoWs stays in
                        // place.
                        throw new Exception("Tipo Inválido!");
                }
            }
        }
        /// <summary>
        /// Untyped holder, left null by the constructor.
        /// </summary>
        public object ServWs { get; set; }

        public string Comando { get; set; }
        public string Parametro { get; set; }
        public string Recibo { get; set; }
        public string VersaoDados { get; set; }
        public string NFe_UF { get; set; }
        public string NProt { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string NFSeCidade { get; set; }
        public string CCM { get; set; }
        public string SenhaHash { get; set; }
        public string Thumbprint { get; set; }
        public string Dados { get; set; }
        public string XML { get; set; }
        public string XMLParametro { get; set; }
        public string XSD { get; set; }
        public string NS { get; set; }
        public string CUF { get; set; }
        public string Subject { get; set; }
        public string SignedXML { get; set; }
        public string Retorno { get; set; }
        public string GinfesTns { get; set; }
        public string EnvNFe { get; set; }

        public byte Ambiente { get; set; }
        public byte AmbienteCT { get; set; }
        public int IniArq { get; set; }
        public int NumNfd { get; set; }
        public int SerNfd { get; set; }
        public int CodMun { get; set; }
        public int Lote { get; set; }

        public string PathExe { get; set; }
        public string NumeroProtocoloFechamento { get; set; }
        public string SenhaCertificado { get; set; }
        public bool CertificadoLocalMachine { get; set; }

        public string URLWs { get; set; }

        public string UrlBase { get; set; }
        /// <summary>
        /// The Reinf query fields start as empty strings rather than null.
        /// </summary>
        public string ProtocoloLote { get; set; } = "";
        public string PeriodoApuracao { get; set; } = "";
        public string DataApuracao { get; set; } = "";
        public string CpfBeneficiario { get; set; } = "";
        public string CnpjPrestador { get; set; } = "";
        public string CnpjBeneficiario { get; set; } = "";
        public string CnpjFontePagadora { get; set; } = "";

        public string NumeroInscricaoContribuinte { get; set; } = "";
        public string NumeroInscricaoEstabelecimento { get; set; } = "";
        public string NumeroInscricaoPrestador { get; set; } = "";
        public string NumeroInscricaoTomador { get; set; } = "";
        public string NumeroInscricaoAdquirente { get; set; } = "";
        public string NumeroInscricaoProdutor { get; set; } = "";

        /// <summary>
        /// The constructor sets this to an empty string, which the setter would reject; after a
        /// successful set it always holds one of the listed codes.
        /// </summary>
        private string _tipoRegistro;
        public string TipoRegistro
        {
            get { return _tipoRegistro; }
            set
            {
                // The comparison is case-sensitive, so r1000 is rejected while R1000 is accepted;
                // a null value falls to default and throws.
                switch (value)
                {
                    case "R1000":
                    case "R1050":
                    case "R2050":
                    case "R2055":
                    case "R1070":
                    case "R2010":
                    case "R3010":
                    case "R4010":
                    case "R2020":
                    case "R4020":
                    case "R2030":
                    case "R2040":
                    case "R4040":
                    case "R2060":
                    case "R2098":
                    case "R2099":
                    case "R4099":
                    case "R4080":
                        _tipoRegistro = value;
                        break;

                    default:
                        throw new Exception("Tipo " + value + " é inválido para Tipos de Registro.");
                }
            }
        }

        /// <summary>
        /// Zero marks the value as not set, and none of the inscription-type setters accepts 0, so
        /// once assigned a field can't return to that state.
        /// </summary>
        private int _tipoInscricaoContribuinte = 0;
        public int TipoInscricaoContribuinte
        {
            get { return _tipoInscricaoContribuinte; }
            set
            {
                // Only 1 and 2 pass; 0, 3 or a negative value throws ArgumentOutOfRangeException,
                // and the text given here becomes its parameter name.
                if (value < 1 || value > 2)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do contribuinte são 1 ou 2");
                else
                    _tipoInscricaoContribuinte = value;
            }
        }

        private int _tipoInscricaoEstabelecimento = 0;
        public int TipoInscricaoEstabelecimento
        {
            get { return _tipoInscricaoEstabelecimento; }
            set
            {
                // Accepts 1 through 3 and rejects 4 and above, unlike the tomador type, which
                // allows 4.
                if (value != 1 && value != 2 && value != 3)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do estabelecimento são 1, 2 ou 3");
                else
                    _tipoInscricaoEstabelecimento = value;
            }
        }

        private int _tipoInscricaoTomador = 0;
        public int TipoInscricaoTomador
        {
            get { return _tipoInscricaoTomador; }
            set
            {
                // Only 1 and 4 are valid here; 2 and 3 fall to default and throw.
                switch (value)
                {
                    case 1:
                    case 4:
                        _tipoInscricaoTomador = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do tomador são 1 ou 4");
                }
            }
        }

        private int _tipoInscricaoAdquirente = 0;
        public int TipoInscricaoAdquirente
        {
            get { return _tipoInscricaoAdquirente; }
            set
            {
                // Only 1 and 3 are valid, so 2 throws.
                switch (value)
                {
                    case 1:
                    case 3:
                        _tipoInscricaoAdquirente = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do adquirente são 1 ou 3");
                }
            }
        }

        private int _tipoInscricaoProdutor = 0;
        public int TipoInscricaoProdutor
        {
            get { return _tipoInscricaoProdutor; }
            set
            {
                // Applies the same 1-or-2 rule as the contribuinte type, written as two inequality
                // tests.
                if (value != 1 && value != 2)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do produtor são 1 ou 2");
                else
                    _tipoInscricaoProdutor = value;
            }
        }

        #region Construtores

        /// <summary>
        /// Sets defaults only for the connection and service fields; other strings such as Comando,
        /// XML and PathExe stay null, and the numeric fields stay 0.
        /// </summary>
        public EvsabexRegTCP()
        {
            EnderecoIP = "";
            fTipoWs = "nfe3";
            ServWs = null;
            URLWs = "";
            SenhaCertificado = "";
            _tipoRegistro = "";
            UrlBase = "";
        }
        #endregion
    }
}
