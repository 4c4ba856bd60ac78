namespace TeldaRia.Classes
{
    /// <summary>
    /// The add-in's data for the host's licence check, and the trace category.
    /// </summary>
    static class DravevanTools
    {
        /// <summary>
        /// The producer of the add-in, as the licence check knows it.
        /// </summary>
        public static readonly string Producent = "Dravevan";

        /// <summary>
        /// The name of the add-in module, as the licence check knows it.
        /// </summary>
        public static readonly string Nazwa = "EnovaSaldeo";

        /// <summary>
        /// The producer's public key for the licence check. The key is not part of this
        /// repository, so it is empty.
        /// </summary>
        public static readonly byte[] enovaPublicKey = new byte[0];

        /// <summary>
        /// True for a production build of the add-in.
        /// </summary>
        public static readonly bool Produkcja = true;

        /// <summary>
        /// The trace category name, the same as Common.TraceName.
        /// </summary>
        public static string TraceName => Common.TraceName;
    }
}
