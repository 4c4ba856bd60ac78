namespace TeldaRia.Configuration
{
    /// <summary>
    /// The currency of the amount in an imported analytical description; the other amount goes to
    /// the additional amount.
    /// </summary>
    public enum opisAnalitWalutowy
    {
        PLN,
        Waluta
    }

    /// <summary>
    /// Which date of an imported document becomes the register date.
    /// </summary>
    public enum dataEwidencji
    {
        DataWystawienia,
        DataSprzedazy,
        DataWplywu
    }

    /// <summary>
    /// How the payment term of an imported document is set.
    /// </summary>
    public enum terminWgUmowy
    {
        Brak,
        TerminKontrahenta,
        IloscDni
    }

    /// <summary>
    /// Which date of an imported bank operation is used.
    /// </summary>
    public enum wycTypDat
    {
        DataOperacji,
        DataKsiegowania
    }

    /// <summary>
    /// How imported bank operations are settled.
    /// </summary>
    public enum MetodaRozliczania
    {
        Brak,
        Automatycznie
    }
}
