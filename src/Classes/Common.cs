/*
 * Defines the trace category name and the set of file kinds that the export classes pass when
 * sending data.
 */
namespace TeldaRia.Classes
{
    static class Common
    {
        public static string TraceName => "Saldeo";

        public enum RodzajPliku
        {
            categories, towary, faktury, registers, document_sync, cechy, kontrahenci, payment_metod,
            firma, deklaracja, firmy, firma_marge, wyciagi, dokumenty, search_number,financial_balance,assurance
        }
    }
}
