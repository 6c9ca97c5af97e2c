/*
 * Talks to the Reinf REST endpoints: EnviarLote posts a lot, ConsultarLote reads a lot by its
 * protocol, and ConsultarRecibo checks the fields each record type needs before it composes a
 * query path. All three go through ChamarMetodo, which builds one HttpClient carrying the base
 * class's certificate on first use and keeps it for the object's lifetime. The base URL follows
 * TipoAmbiente unless UrlBase was assigned explicitly. Calls block on the asynchronous HTTP
 * methods and return the response body as text.
 */
using System;
using System.Net.Http;

namespace BibliotecaLorrelinAlveRel.Common
{
    /// <summary>
    /// TipoAmbiente, Certificado and TipoServico come from the base class, and the constructor
    /// marks this instance as the Reinf REST kind.
    /// </summary>
    public class ReinfRestServicoFisco : ServicosFisco.BaseServicosFiscoClass
    {
        #region Constantes

        /// <summary>
        /// The UrlBase getter picks between these two hosts whenever no base URL has been set
        /// explicitly.
        /// </summary>
        private const string UrlProducao = "https://reinf.receita.economia.gov.br";
        private const string UrlProducaoRestrita = "https://pre-reinf.receita.economia.gov.br";

        #endregion

        #region Atributos

        /// <summary>
        /// Created together with _handler on the first ChamarMetodo call and reused for every later
        /// call on this object.
        /// </summary>
        private HttpClient _httpClient;
        private HttpClientHandler _handler;

        private string _urlBase;
        /// <summary>
        /// Set by the UrlBase setter; once it is true, the stored value wins even when it is empty
        /// or null, and TipoAmbiente is no longer consulted.
        /// </summary>
        private bool _urlBaseDefinida;

        /// <summary>
        /// Starts null because the constructor doesn't initialise it, so TipoRegistro must be set
        /// before ConsultarRecibo or its Equals calls throw NullReferenceException.
        /// </summary>
        private string _tipoRegistro;
        /// <summary>
        /// Zero means not informed; ConsultarRecibo tests for 0 to report the missing type, and the
        /// setters never store 0.
        /// </summary>
        private int _tipoInscricaoContribuinte = 0;
        private int _tipoInscricaoEstabelecimento = 0;
        private int _tipoInscricaoTomador = 0;
        private int _tipoInscricaoAdquirente = 0;
        private int _tipoInscricaoProdutor = 0;

        #endregion

        #region Construtores

        public ReinfRestServicoFisco()
        {
            TipoServico = Utils.FuncoesUtils.TpFiscoServico.tpFiReInfRest;
            _httpClient = null;
            _urlBaseDefinida = false;
        }
        #endregion

        #region Propriedades

        /// <summary>
        /// Read on every request, so changing TipoAmbiente between calls switches the host unless
        /// an explicit value was set.
        /// </summary>
        public string UrlBase
        {
            get
            {
                if (_urlBaseDefinida)
                    return _urlBase;

                // Any TipoAmbiente but homologação selects production; only homologação selects
                // the restricted environment.
                if (TipoAmbiente != Utils.FuncoesUtils.TpAmbFisco.tpAmbHomologacao)
                    return UrlProducao;
                else
                    return UrlProducaoRestrita;
            }
            set
            {
                _urlBase = value;
                _urlBaseDefinida = true;
            }
        }

        /// <summary>
        /// These default to empty strings because ConsultarRecibo calls Equals on them; assigning
        /// null makes those checks throw NullReferenceException instead of the intended message.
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

        public string TipoRegistro
        {
            get { return _tipoRegistro; }
            set
            {
                // Case-sensitive match against the eighteen codes that ConsultarRecibo handles;
                // null or unknown codes throw and keep the previous value.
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

        public int TipoInscricaoContribuinte {
            get { return _tipoInscricaoContribuinte; }
            set
            {
                // Accepts 1 or 2 only, and the value follows the record code in the recibo paths.
                if (value < 1 || value > 2)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do contribuinte são 1 ou 2");
                else
                    _tipoInscricaoContribuinte = value;
            }
        }

        public int TipoInscricaoTomador {
            get { return _tipoInscricaoTomador; }
            set
            {
                // Accepts 1 or 4 only; used just by the R2020 query, where it sits between the
                // prestador number and the tomador number.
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

        public int TipoInscricaoAdquirente {
            get { return _tipoInscricaoAdquirente; }
            set
            {
                // Accepts 1 or 3 only; used by the R2055 query together with the produtor type.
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

        public int TipoInscricaoProdutor {
            get { return _tipoInscricaoProdutor; }
            set
            {
                if (value != 1 && value != 2)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do produtor são 1 ou 2");
                else
                    _tipoInscricaoProdutor = value;
            }
        }
   
        public int TipoInscricaoEstabelecimento {
            get { return _tipoInscricaoEstabelecimento; }
            set
            {
                // Accepts 1 to 3; required for R2010, R2060, R4010, R4020, R4040 and R4080, and
                // optional for R2030, R2040 and R2050, whose paths omit it.
                if (value != 1 && value != 2 && value != 3)
                    throw new ArgumentOutOfRangeException("Valores permitidos para o tipo de inscrição do estabelecimento são 1, 2 ou 3");
                else
                    _tipoInscricaoEstabelecimento = value;
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Sends one request and returns the body text whatever the HTTP status, so error responses
        /// come back as ordinary strings for the caller to inspect. The verb must be exactly GET,
        /// POST, PUT or DELETE in uppercase; get or PATCH throws InvalidOperationException. Network
        /// failures surface as AggregateException because the tasks are waited on through Result.
        /// </summary>
        protected string ChamarMetodo(string verbo, string path, string dados)
        {
            string retorno = String.Empty;

            if (_httpClient == null)
            {
                // The certificate is attached to the handler only once, so replacing Certificado
                // afterwards has no effect on this object's client.
                _handler = new HttpClientHandler();
                _handler.ClientCertificates.Add(Certificado);
                _httpClient = new HttpClient(_handler);
                // ServicePointManager is process-wide, so this OR adds TLS 1.0, 1.1 and 1.2 for
                // every connection in the process and keeps any protocols already enabled.
                System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            }

            if (verbo.Equals("GET") || verbo.Equals("POST") || verbo.Equals("PUT") || verbo.Equals("DELETE"))
            {
                HttpResponseMessage response;
                // UrlBase and path are joined by plain concatenation; the paths here start with a
                // slash, so a UrlBase ending in a slash produces a double slash.
                var url = new Uri(UrlBase + path);
                switch (verbo)
                {
                    case "POST":
                        // POST and PUT send dados as UTF-8 with the application/xml media type,
                        // while GET and DELETE send no body.
                        var dadosPost = new StringContent(dados, System.Text.Encoding.UTF8, "application/xml");
                        response = _httpClient.PostAsync(url, dadosPost).Result;
                        break;
                    case "PUT":
                        var dadosPut = new StringContent(dados, System.Text.Encoding.UTF8, "application/xml");
                        response = _httpClient.PutAsync(url, dadosPut).Result;
                        break;
                    case "DELETE":
                        response = _httpClient.DeleteAsync(url).Result;
                        break;
                    default:
                        response = _httpClient.GetAsync(url).Result;
                        break;
                }
                retorno = response.Content.ReadAsStringAsync().Result;
            }
            else
            {
                throw new InvalidOperationException("Tipo deve ser GET, POST, PUT ou DELETE!");
            }
            return retorno;
        }

        /// <summary>
        /// Posts the lot XML to the reception endpoint and returns the server's reply unparsed.
        /// </summary>
        public string EnviarLote(string dados)
        {
            return ChamarMetodo("POST", "/recepcao/lotes", dados);
        }

        /// <summary>
        /// Builds the path from ProtocoloLote alone, so with it left empty the request goes to
        /// /consulta/lotes/ with no protocol.
        /// </summary>
        public string ConsultarLote(string dados)
        {
            return ChamarMetodo("GET", "/consulta/lotes/" + ProtocoloLote, "");
        }

        /// <summary>
        /// Checks the fields in a fixed order, throws on the first one missing, and then picks the
        /// path layout for TipoRegistro. For example, R1000 with contribuinte type 1 and number
        /// 12345678 requests /consulta/reciboevento/R1000/1/12345678.
        /// </summary>
        public string ConsultarRecibo(string dados)
        {
            string TipoRegistroEvento = "/consulta/reciboevento/" + TipoRegistro + "/";

            // Checked before TipoRegistro is used, so an unset contribuinte type is reported even
            // when the record type is also missing.
            if (TipoInscricaoContribuinte == 0)
                throw new Exception("Falta informar o tipo de inscrição do Contribuinte!");

            if (NumeroInscricaoContribuinte.Equals(""))
                throw new Exception("Falta informar o número de inscrição do Contribuinte!");

            // Each of these record types puts the estabelecimento number in its path, so the
            // number is required for all of them.
            if (TipoRegistro.Equals("R2010") || TipoRegistro.Equals("R2060") || TipoRegistro.Equals("R4010") || TipoRegistro.Equals("R4020") || TipoRegistro.Equals("R4040") || TipoRegistro.Equals("R4080") || TipoRegistro.Equals("R2030") || TipoRegistro.Equals("R2040") || TipoRegistro.Equals("R2050"))
            {
                if (TipoInscricaoEstabelecimento == 0 && !TipoRegistro.Equals("R2030") && !TipoRegistro.Equals("R2040") && !TipoRegistro.Equals("R2050"))
                    throw new Exception("Falta informar o tipo de inscrição do Estabelecimento!");

                if (NumeroInscricaoEstabelecimento.Equals(""))
                    throw new Exception("Falta informar o número de inscrição do Estabelecimento!");

                // R2010 also ends its path with the prestador CNPJ.
                if (TipoRegistro.Equals("R2010") && CnpjPrestador.Equals(""))
                    throw new Exception("Falta informar o Cnpj do Prestador!");
            }

            // R2055 identifies both parties by type and number, which gives four path segments
            // after the period.
            if (TipoRegistro.Equals("R2055"))
            {
                if (TipoInscricaoAdquirente == 0)
                    throw new Exception("Falta informar o tipo de inscrição do Adquirente!");

                if (NumeroInscricaoAdquirente.Equals(""))
                    throw new Exception("Falta informar o número de inscrição do Adquirente!");

                if (TipoInscricaoProdutor == 0)
                    throw new Exception("Falta informar o tipo de inscrição do Produtor!");

                if (NumeroInscricaoProdutor.Equals(""))
                    throw new Exception("Falta informar o número de inscrição do Produtor!");
            }

            // R2020 needs the tomador type and number plus the prestador number, which goes into
            // the path without a type.
            if (TipoRegistro.Equals("R2020"))
            {
                if (TipoInscricaoTomador == 0)
                    throw new Exception("Falta informar o tipo de inscrição do Tomador!");

                if (NumeroInscricaoTomador.Equals(""))
                    throw new Exception("Falta informar o número de inscrição do Tomador!");

                if (NumeroInscricaoPrestador.Equals(""))
                    throw new Exception("Falta informar o número de inscrição do Prestador!");
            }

            // Every code except R1000, R1050, R1070 and R3010 has the period in its path.
            if (!TipoRegistro.Equals("R1000") && !TipoRegistro.Equals("R1050") && !TipoRegistro.Equals("R1070") && !TipoRegistro.Equals("R3010"))
            {
                if (PeriodoApuracao.Equals(""))
                    throw new Exception("Falta informar o período de apuração!");
            }

            // R3010 uses the date in place of the period.
            if (DataApuracao.Equals("") && TipoRegistro.Equals("R3010"))
            {
                throw new Exception("Falta informar a data de apuração!");
            }

            // R4080 ends its path with the fonte pagadora CNPJ.
            if (CnpjFontePagadora.Equals("") && TipoRegistro.Equals("R4080"))
            {
                throw new Exception("Falta informar o CNPJ da fonte pagadora!");
            }

            // Each case joins the values with slashes after /consulta/reciboevento/ and the code;
            // for example, R2098 with type 1 and number 12345678 gives
            // /consulta/reciboevento/R2098/1/12345678/ followed by PeriodoApuracao.
            switch (TipoRegistro)
            {
                case "R1000":
                case "R1050":
                case "R1070":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte, "");
                case "R2010":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento + "/" + CnpjPrestador, "");
                case "R2020":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + NumeroInscricaoPrestador + "/" + TipoInscricaoTomador + "/" + NumeroInscricaoTomador, "");
                case "R2030":
                case "R2040":
                case "R2050":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + NumeroInscricaoEstabelecimento, "");
                case "R2055":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoAdquirente + "/" + NumeroInscricaoAdquirente + "/" + TipoInscricaoProdutor + "/" + NumeroInscricaoProdutor, "");
                case "R2060":
                case "R4040":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento, "");
                case "R2098":
                case "R2099":
                case "R4099":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao, "");
                case "R3010":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + DataApuracao + "/" + NumeroInscricaoEstabelecimento, "");
                case "R4010":
                    // With no CpfBeneficiario, the literal segment semCpfBeneficiario/ goes right
                    // after the record code and the path stops at the estabelecimento number;
                    // otherwise the CPF is appended at the end.
                    if (CpfBeneficiario.Equals(""))
                        return ChamarMetodo("GET", TipoRegistroEvento + "semCpfBeneficiario/" + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento, "");
                    else
                        return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento + "/" + CpfBeneficiario, "");
                case "R4020":
                    // Follows the same pattern keyed on CnpjBeneficiario, with
                    // semCnpjBeneficiario/ as the marker segment.
                    if (CnpjBeneficiario.Equals(""))
                        return ChamarMetodo("GET", TipoRegistroEvento + "semCnpjBeneficiario/" + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento, "");
                    else
                        return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento + "/" + CnpjBeneficiario, "");
                case "R4080":
                    return ChamarMetodo("GET", TipoRegistroEvento + TipoInscricaoContribuinte + "/" + NumeroInscricaoContribuinte + "/" + PeriodoApuracao + "/" + TipoInscricaoEstabelecimento + "/" + NumeroInscricaoEstabelecimento + "/" + CnpjFontePagadora, "");
            }
            throw new Exception("Não foi informado o tipo de registro a ser consultado, favor informar!");
        }


        #endregion
    }
}
