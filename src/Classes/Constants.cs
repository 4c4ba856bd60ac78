/*
 * Holds string constants for payment forms, settlement directions and register kinds that other
 * export code compares against.
 */
namespace TeldaRia.Classes
{
    class Constants
    {
        public const string CASH = "CASH";
        public const string TRANSFER = "TRANSFER";
        public const string Naleznosc = "należność";
        public const string Zobowiazanie = "zobowiązanie";
        public const string ZakupEwidencja = "ZakupEwidencja";
        public const string SprzedazEwidencja = "SprzedazEwidencja";
    }
}
