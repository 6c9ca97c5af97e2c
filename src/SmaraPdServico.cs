/*
 * Calls five operations across three SmaraPd web services, and none of the methods takes its data
 * as an argument. Each reads the relevant values from the instance's properties, such as
 * credentials, municipality code, PXML, registration, receipt, or note number and series. Callers
 * therefore set these first and can reuse them across calls. No client certificate is attached.
 */
using BibliotecaLorrelinAlveRel.NFSeSmarapdServices.WSEntradaService;
using BibliotecaLorrelinAlveRel.NFSeSmarapdServices.WSUtilService;
using BibliotecaLorrelinAlveRel.NFSeSmarapdServicos.WSSaidaService;
using BibliotecaLorrelinAlveRel.ServicosFisco;
using BibliotecaLorrelinAlveRel.Utils;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class SmaraPdServico : BaseServicosFiscoClass
    {
        public SmaraPdServico()
        {
            this.TipoServico = FuncoesUtils.TpFiscoServico.tpFiNFSe;
        }

        #region Propriedades
        public int CodMunicipio { get; set; }
        public int NumeroNfd { get; set; }
        public int SerieNfd { get; set; }
        public string UserName { get; set; }
        public string SenhaHash { get; set; }
        /// <summary>
        /// PXML holds the document sent by WSEntrada and WSEntradaCancelar.
        /// </summary>
        public string PXML { get; set; }
        public string InscrMunicipal { get; set; }
        public string Recibo { get; set; }
        #endregion
        

       

        #region Métodos

        public string WSEntrada(string pURL = "")
        {
            WSEntradaService ws = new WSEntradaService();
            if (pURL != "")
                ws.Url = pURL;

            // The service's reply string is returned directly, without parsing.
            return ws.nfdEntrada(UserName, SenhaHash, CodMunicipio, PXML);
        }

        public string WSEntradaCancelar(string pURL = "")
        {
            WSEntradaService ws = new WSEntradaService();
            if (pURL != "")
                ws.Url = pURL;

            return ws.nfdEntradaCancelar(UserName, SenhaHash, PXML);
        }

        public string WSConsultarAtividades(string pURL = "")
        {
            WSEntradaService ws = new WSEntradaService();
            if (pURL != "")
                ws.Url = pURL;

            return ws.consultarAtividades(UserName, SenhaHash, InscrMunicipal, CodMunicipio);
        }

        public string WSSaida(string pURL = "")
        {
            WSSaidaService ws = new WSSaidaService();
            if (pURL != "")
                ws.Url = pURL;

            return ws.nfdSaida(UserName, SenhaHash, InscrMunicipal, Recibo);
        }


        public string WSUtil(string pURL = "")
        {
            WSUtilService ws = new WSUtilService();
            if (pURL != "")
                ws.Url = pURL;

            // WSUtil is the only method that sends neither UserName nor SenhaHash. It needs
            // CodMunicipio, NumeroNfd, SerieNfd and InscrMunicipal.
            return ws.urlNfd(CodMunicipio, NumeroNfd, SerieNfd, InscrMunicipal);
        }


        #endregion
    }
}
