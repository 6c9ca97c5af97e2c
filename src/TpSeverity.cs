/*
 * Three log severities, in order: information, warning and error.
 */
namespace BibliotecaLorrelinAlveRel.Common
{
    public enum TpSeverity
    {
        logSeverityInformation,
        logSeverityWarning,
        logSeverityError
    }
}
