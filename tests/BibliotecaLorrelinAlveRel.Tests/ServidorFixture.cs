using BibliotecaLorrelinAlveRel.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using Xunit;

namespace BibliotecaLorrelinAlveRel.Tests
{
    /// <summary>
    /// One AlveRelServer for all tests, as its users run it: the test certificate in the store
    /// (stubs/certificado-teste.sh), the web services stand-in on 127.0.0.1 (stubs/fisco_standin.py)
    /// and every command's address pointed at it (stubs/ws_homologacao.txt, for both environments).
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        private readonly AlveRelServer servidor;
        /// <summary>
        /// The handle is kept only so Dispose can kill the python process.
        /// </summary>
        private readonly Process standIn;

        public int Porta { get; }
        /// <summary>
        /// This port is exposed so tests can build URLs, such as urlbase, that reach the same
        /// python process.
        /// </summary>
        public int PortaStandIn { get; }
        public string Thumbprint { get; }

        public ServidorFixture()
        {
            string stubs = PastaStubs();
            // The script's output must be just the thumbprint; Trim drops the trailing newline.
            // Executar fails the fixture if the script exits nonzero.
            Thumbprint = Executar("bash", Path.Combine(stubs, "certificado-teste.sh")).Trim();

            // The rewritten addresses and the python process share this one port value.
            int portaStandIn = PortaStandIn = PortaLivre();
            string schemas = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schemas");
            // CreateDirectory does nothing if the schemas folder already exists, so repeated runs
            // simply overwrite the files.
            Directory.CreateDirectory(schemas);
            string enderecos = File.ReadAllText(Path.Combine(stubs, "ws_homologacao.txt")).Replace("127.0.0.1:8089", "127.0.0.1:" + portaStandIn);
            File.WriteAllText(Path.Combine(schemas, "ws_homologacao.txt"), enderecos);
            File.WriteAllText(Path.Combine(schemas, "ws_producao.txt"), enderecos);

            // The script path is quoted so a space in the folder name does not split the argument.
            // The port follows as the script's next argument.
            standIn = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(stubs, "fisco_standin.py") + "\" " + portaStandIn) { UseShellExecute = false });
            // Waiting here keeps the first test from hitting the server before the python process
            // listens.
            EsperarPorta(portaStandIn);

            Porta = PortaLivre();
            servidor = new AlveRelServer(Porta);
            // Logging is turned on for the log-file checks in ServidorTests.
            servidor.AtivarLog = true;
            servidor.Connect();
        }

        /// <summary>
        /// Sends one framed request (type, parameters, command) and returns the reply's Tipo and Texto.
        /// </summary>
        public (string Tipo, string Texto) Enviar(string tipo, string comando, params (string Nome, string Valor)[] parametros)
        {
            return EnviarPara(Porta, tipo, comando, parametros);
        }

        /// <summary>
        /// Frame layout: an optional type between 0x05 and 0x06, then each parameter as 0x01 name
        /// 0x04 followed by 0x02 value 0x03, then the command last between 0x0F and 0x0E. A null
        /// tipo sends no type field at all, so versao alone becomes 0x0F versao 0x0E.
        /// </summary>
        public static (string Tipo, string Texto) EnviarPara(int porta, string tipo, string comando, params (string Nome, string Valor)[] parametros)
        {
            StringBuilder requisicao = new StringBuilder();
            if (tipo != null)
                requisicao.Append((char)0x05).Append(tipo).Append((char)0x06);
            foreach (var p in parametros)
                requisicao.Append((char)0x01).Append(p.Nome).Append((char)0x04).Append((char)0x02).Append(p.Valor).Append((char)0x03);
            requisicao.Append((char)0x0F).Append(comando).Append((char)0x0E);

            using (TcpClient cliente = new TcpClient("127.0.0.1", porta))
            {
                NetworkStream stream = cliente.GetStream();
                // With a 60-second read timeout, a silent server makes ReadByte throw an
                // IOException instead of hanging the test.
                stream.ReadTimeout = 60000;
                byte[] bytes = Encoding.UTF8.GetBytes(requisicao.ToString());
                stream.Write(bytes, 0, bytes.Length);

                List<byte> resposta = new List<byte>();
                int b;
                // Reading stops at the first 0x03 or at end of stream, so the reply must not
                // contain 0x03 inside its text. A leading 0x02 is trimmed afterwards.
                while ((b = stream.ReadByte()) != -1 && b != 0x03)
                    resposta.Add((byte)b);
                string xml = Encoding.UTF8.GetString(resposta.ToArray()).TrimStart((char)0x02);

                XmlDocument doc = new XmlDocument();
                // LoadXml throws on a reply that is not well-formed XML, which fails the calling
                // test.
                doc.LoadXml(xml);
                // A root other than Mensagem gives an empty Tipo and the raw XML as Texto.
                if (doc.DocumentElement.Name != "Mensagem")
                    return ("", xml);
                return (doc.SelectSingleNode("/Mensagem/Tipo").InnerText, doc.SelectSingleNode("/Mensagem/Texto").InnerText);
            }
        }

        public void Dispose()
        {
            // Setting Ativar to false stops the server. The python process is killed, not asked to
            // exit.
            servidor.Ativar = false;
            standIn.Kill();
        }

        private static string PastaStubs()
        {
            DirectoryInfo pasta = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The search walks up from the binaries' folder until one contains stubs. If none
            // does, Parent becomes null and the loop throws NullReferenceException.
            while (!Directory.Exists(Path.Combine(pasta.FullName, "stubs")))
                pasta = pasta.Parent;
            return Path.Combine(pasta.FullName, "stubs");
        }

        private static string Executar(string programa, string argumentos)
        {
            using (Process processo = Process.Start(new ProcessStartInfo(programa, argumentos) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before WaitForExit, so a full pipe buffer cannot block
                // the child process.
                string saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                Assert.Equal(0, processo.ExitCode);
                return saida;
            }
        }

        public static int PortaLivre()
        {
            // Port 0 lets the OS choose a free loopback port. The listener is stopped right away
            // so the caller can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return porta;
        }

        private static void EsperarPorta(int porta)
        {
            // The loop makes up to 100 attempts, 100 ms apart, for about 10 seconds, before
            // TimeoutException. Refused connections arrive as SocketException and are retried;
            // other exceptions propagate.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", porta))
                        return;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            throw new TimeoutException("O stand-in não abriu a porta " + porta);
        }
    }

    /// <summary>
    /// The name used by the Collection attributes is tied to ServidorFixture here. xUnit therefore
    /// builds one fixture for all those classes, runs them one after another, and disposes the
    /// fixture after the last.
    /// </summary>
    [CollectionDefinition("Servidor")]
    public class ServidorCollection : ICollectionFixture<ServidorFixture> { }
}
