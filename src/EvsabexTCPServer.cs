/*
 * Runs a TCP server that parses a control-character-framed text protocol and reports everything
 * through events. Iniciar starts the listener and a background accept loop in Running, and each
 * accepted client gets its own thread in HandleClient. That thread reads chunks, splits them into
 * types, named data values and commands, and raises the matching events. Collected values persist
 * across reads until a command is seen, and then all of them are cleared.
 */
using BibliotecaLorrelinAlveRel.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class EvsabexTCPServer
    {
        TcpListener _server;
        bool _isRunning;
        Thread threadServer;

        public EvsabexTCPServer(int porta)
        {
            // Binds to every local IPv4 interface on the given port, but nothing listens until
            // Iniciar is called.
            _server = new TcpListener(IPAddress.Any, porta);
        }
        public void Iniciar()
        {
            // The flag check makes repeated calls harmless: a second Iniciar while running neither
            // restarts the listener nor spawns another accept thread.
            if (!_isRunning)
            {
                _server.Start();
                _isRunning = true;
                if (EvtStart != null) EvtStart(this);
                threadServer = new Thread(new ThreadStart(Running));
                threadServer.Start();
            }
        }
        public void Parar()
        {
            if (_isRunning)
            {
                // The flag is cleared before stopping the listener. When Stop makes the blocked
                // AcceptTcpClient throw, Running's empty catch swallows it and the loop test then
                // exits.
                _isRunning = false;
                _server.Stop();
                if (EvtStop != null) EvtStop(this);
            }
        }
        private void Running()
        {
            while (_isRunning)
            {
                try
                {
                    TcpClient client = _server.AcceptTcpClient();
                    Thread clientThread = new Thread(new ParameterizedThreadStart(HandleClient));
                    clientThread.Start(client);
                    Thread.Sleep(100);
                }
                catch (Exception) { }
            }
        }

        #region DELEGATES        
        /// <summary>
        /// Every per-connection delegate takes reg by ref, because HandleClient passes the same
        /// local each time. A handler can assign it, and later handlers for the same connection see
        /// that value.
        /// </summary>
        public delegate void EventoConnect(object sender, ref object reg, TcpClient ob);
        public delegate void EventoDadosCapturados(object sender, ref object reg, TcpClient ob, string parametro, string valor);
        public delegate void EventoComando(object sender, ref object reg, TcpClient ob, string comando);
        public delegate void EventoDados(object sender, ref object reg, TcpClient ob, string dados);
        public delegate void EventoTipo(object sender, ref object reg, TcpClient ob, string tipo);
        public delegate void EventoErro(object sender, ref object reg, TcpClient ob, Exception ex);
        public delegate void EventoDisconnect(object sender, ref object reg, TcpClient ob);
        public delegate void EventoStart(Object sender);
        public delegate void EventoStop(Object sender);

        public event EventoConnect EvtConnect;
        public event EventoDadosCapturados EvtDadosCapturados;
        public event EventoComando EvtComando;
        public event EventoDados EvtDados;
        public event EventoTipo EvtTipo;
        public event EventoErro EvtErro;
        public event EventoDisconnect EvtDisconnect;
        public event EventoStart EvtStart;
        public event EventoStop EvtStop;
        #endregion

        #region REQUISIÇÃO        
        /// <summary>
        /// These control characters frame the protocol, and a name ends with FimParametro while its
        /// value ends with FimDado. For example, 0x01 COR 0x04 0x02 AZUL 0x03 0x0F SALVAR 0x0E
        /// yields the data pair COR=AZUL and the command SALVAR.
        /// </summary>
        public const char InicioParametro = (char)01;
        public const char FimParametro = (char)04;
        public const char InicioDado = (char)02;
        public const char FimDado = (char)3;
        public const char InicioTipo = (char)05;
        public const char FimTipo = (char)6;
        public const char InicioComando = (char)15;
        public const char FimComando = (char)14;

        //0x01 Início Parâmetro 
        //0x04 Fim Parâmetro 
        //0x02 Início Dado 
        //0x03 Fim Dado 
        //0x0F Início Comando 
        //0x0E Fim Comando 
        //0x05 Início Tipo 
        //0x06 Fim Tipo
        #endregion


        void HandleClient(object obj)
        {
            TcpClient client = (TcpClient)obj;
            // reg starts null for every new connection and is shared by all events raised for it.
            object reg = null;

            EvtConnect?.Invoke(this, ref reg, client);

            StringBuilder builder = new StringBuilder();
            DateTime tempo;
            NetworkStream stream = client.GetStream();

            List<string> tipos = new List<string>();
            Dictionary<string, string> dados = new Dictionary<string, string>();
            List<string> comandos = new List<string>();

            bool comandoFinalizado = false;
            string atualParametro = "";
            string atualValorParametro = "";
            // segundosEspera bounds how long one pass waits for data. With 5, a pass that sees
            // nothing for 5 seconds ends, and the outer loop polls the socket again.
            int segundosEspera = 5;

            while (true)
            {
                try
                {
                    // Poll reporting readable while Available is 0 means the peer has closed the
                    // connection. This break is the only way out of the outer loop.
                    if (client.Client.Poll(1, SelectMode.SelectRead))
                        if (client.Client.Available == 0) break;
                    tempo = DateTime.Now;
                    builder.Clear();

                    // The pass ends once a read has appended text to builder, or when the wait
                    // expires with nothing read.
                    while (DateTime.Now < tempo.AddSeconds(segundosEspera) && builder.Length == 0)
                    {
                        if (!stream.DataAvailable)
                        {
                            Thread.Sleep(50);
                            continue;
                        }
                        while (stream.DataAvailable)
                        {
                            tempo = DateTime.Now;

                            Byte[] cmdRcv = new byte[client.ReceiveBufferSize];
                            stream.Read(cmdRcv, 0, client.ReceiveBufferSize);
                            string retorno = FuncoesUtils.CleanMessage(cmdRcv);

                            EvtDados?.Invoke(this, ref reg, client, retorno);

                            //verifica os dados vindos do socket
                            foreach (var byteChar in retorno)
                            {
                                // Any start marker just clears the text gathered so far, and only
                                // end markers commit it, so stray text before a start marker is
                                // dropped.
                                if (byteChar == InicioParametro ||
                                    byteChar == InicioDado ||
                                    byteChar == InicioTipo ||
                                    byteChar == InicioComando)
                                {
                                    //início de alguma leitura (somente começa a pegar o valor, então 'não faz nada'
                                    atualValorParametro = "";
                                }
                                else if (byteChar == FimDado)
                                {
                                    //se a chave não existe, adiciona. Caso exista, atualiza
                                    if (!dados.ContainsKey(atualParametro)) dados.Add(atualParametro, atualValorParametro);
                                    else dados[atualParametro] = atualValorParametro;
                                    // A value with no preceding parameter name is stored under the
                                    // last name seen, or under the empty key on a fresh
                                    // connection. A repeated name keeps only its latest value.
                                    atualValorParametro = "";
                                }
                                else if (byteChar == FimComando)
                                {
                                    comandos.Add(atualValorParametro);
                                    atualValorParametro = "";
                                }
                                else if (byteChar == FimParametro)
                                {
                                    atualParametro = atualValorParametro;
                                    atualValorParametro = "";
                                }
                                else if (byteChar == FimTipo)
                                {
                                    tipos.Add(atualValorParametro);
                                    atualValorParametro = "";
                                }
                                else
                                {
                                    // Text in a frame still open when the chunk ends stays in
                                    // atualValorParametro, so the next chunk completes a frame
                                    // split across reads.
                                    atualValorParametro += byteChar;
                                }
                            }

                            //tipos
                            foreach (var tipo in tipos)
                            {
                                // The loops below replay everything collected since the last
                                // reset. A type or data pair from an earlier chunk is therefore
                                // raised again after each later chunk until a command arrives.
                                EvtTipo?.Invoke(this, ref reg, client, tipo);
                            }

                            //dados capturados
                            foreach (var item in dados)
                            {
                                EvtDadosCapturados?.Invoke(this, ref reg, client, item.Key, item.Value);
                            }


                            //comandos
                            foreach (var comando in comandos)
                            {
                                EvtComando?.Invoke(this, ref reg, client, comando);
                                comandoFinalizado = true;
                            }



                            // After the commands are raised, all collected types, data and partial
                            // text are cleared so the next batch starts empty. Without a command,
                            // nothing is cleared.
                            if (comandoFinalizado)
                            {
                                tipos.Clear();
                                dados.Clear();
                                comandos.Clear();
                                atualParametro = "";
                                atualValorParametro = "";
                                comandoFinalizado = false;
                            }
                            builder.Append(retorno);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported through EvtErro, and the loop carries on with the next
                    // pass instead of closing the connection.
                    EvtErro?.Invoke(this, ref reg, client, ex);
                }
            }
            // EvtDisconnect fires while the client is still open, and then the connection is
            // closed.
            EvtDisconnect?.Invoke(this, ref reg, client);
            client.Close();
        }
    }
}
