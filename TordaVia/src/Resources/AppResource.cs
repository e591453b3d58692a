/*
 * Holds each interface text as a static getter that returns a fixed Indonesian string; names
 * ending in Upper hold all-capital texts.
 */
namespace TordaVia.Resources
{
    /// <summary>
    /// The app's UI texts, one property per key. TranslateExtension looks keys up here by name.
    /// </summary>
    public static class AppResource
    {
        /// <summary>
        /// TranslateExtension matches these names exactly and case-sensitively, so renaming a
        /// property makes XAML that still names the old key show the key itself.
        /// </summary>
        public static string AddPassangerUpper => "TAMBAH PENUMPANG";
        public static string ContactFullName => "Nama Lengkap";
        public static string ContactPhone => "Nomor Telepon";
        public static string ContactTitle => "Titel";
        public static string ErrorTitle => "KESALAHAN";
        public static string FilterUpper => "FILTER";
        public static string FlightDomestic => "Domestik";
        public static string FlightFormDateBeforeErrorMessage => "Tanggal tidak boleh sebelum hari ini";
        public static string FlightFormDeparture => "Tanggal Pergi";
        public static string FlightFormDestTitle => "Bandara Tujuan";
        public static string FlightFormFromTitle => "Bandara Asal";
        public static string FlightFormPassenger => "Penumpang";
        public static string FlightFormPassengerAdult => "Penumpang Dewasa";
        public static string FlightFormPassengerBaby => "Penumpang Bayi";
        public static string FlightFormPassengerChild => "Penumpang Anak";
        public static string FlightFormReturn => "Tanggal Pulang";
        public static string FlightFormSubmitSearchUpper => "CARI";
        public static string FlightInternational => "Internasional";
        /// <summary>
        /// FormAdult, FormChild and FormBaby follow each count in PassengerForm.PassengerLabel, so
        /// editing them changes every passenger summary.
        /// </summary>
        public static string FormAdult => "Dewasa";
        public static string FormBaby => "Bayi";
        /// <summary>
        /// The same word BoolMarkedConverter writes into its cancel caption, though that converter
        /// keeps its own literal, so editing one leaves the other unchanged.
        /// </summary>
        public static string FormCancelUpper => "BATAL";
        public static string FormChild => "Anak";
        public static string FormDoneUpper => "SELESAI";
        public static string FormSaveUpper => "SIMPAN";
        public static string LabelAirlineUpper => "MASKAPAI";
        public static string LabelBudgetUpper => "HARGA";
        public static string LabelTransitUpper => "TRANSIT";
        public static string SortUpper => "URUTKAN";
        public static string TravelerDetailFillTitle => "Isi Data Penumpang";
        public static string TravelerMr => "Tn.";
        public static string TravelerMrs => "Ny.";
        public static string TravelerMs => "Nn.";
    }
}
