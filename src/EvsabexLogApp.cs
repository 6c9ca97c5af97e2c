/*
 * Appends one timestamped, severity-labelled line per call to a daily log file in a logs folder
 * next to the executing assembly, and creates the folder when it is missing. A static lock shared
 * by every instance serialises the open, write and close.
 */
using System;

namespace BibliotecaLorrelinAlveRel.Common
{
    public class EvsabexLogApp
    {
        // Each client is served on its own thread; two writers at once on the same file would fail.
        private static readonly object fTravaArquivo = new object();

        #region Métodos

        public void GravarLog(string logMensagem, TpSeverity tpLog = TpSeverity.logSeverityInformation)
        {
            // CodeBase is a file URI, so its directory comes back with a file: prefix, and both
            // replacements strip it to leave a plain local path.
            string logArquivo = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Replace("file:\\", "").Replace("file:", "");

            // The name comes from the year, month and day digits, so each calendar day gets its
            // own file and later calls that day append to it.
            logArquivo = System.IO.Path.Combine(logArquivo, "logs", DateTime.Now.ToString("yyyyMMdd") + ".log");

            if (!(System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(logArquivo))))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(logArquivo));
            }

            lock (fTravaArquivo)
            using (System.IO.StreamWriter Sw = new System.IO.StreamWriter(logArquivo, true))
            {
                // A severity outside these three cases writes nothing, although the file is still
                // opened and created.
                switch (tpLog)
                {
                    case TpSeverity.logSeverityInformation:
                        Sw.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " - Informação: " + logMensagem);
                        break;
                    case TpSeverity.logSeverityWarning:
                        Sw.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " - Aviso: " + logMensagem);
                        break;
                    case TpSeverity.logSeverityError:
                        Sw.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " - Erro: " + logMensagem);
                        break;
                }
                Sw.Flush();
                Sw.Close();
            }
        }
        #endregion

    }
}
