namespace TeldaRia.Extender
{
    /// <summary>
    /// What an import run brings from the service.
    /// </summary>
    public enum TypImportu
    {
        wszystko,
        faktury,
        wyciagi,
        dokumenty
    }

    /// <summary>
    /// The result of an import service. The order matters: every code below przerwana counts as a
    /// finished run.
    /// </summary>
    enum StatusCode
    {
        brak,
        sukces,
        blad,
        przerwana
    }

    /// <summary>
    /// How accounts are sent to the service: as categories or as values of a dimension.
    /// </summary>
    public enum TypyWSaldeo
    {
        kategorie,
        wymiary
    }

    /// <summary>
    /// Which accounts are sent: synthetic or analytical ones.
    /// </summary>
    public enum RodzajeKont
    {
        syntetyczne,
        analityczne
    }
}
