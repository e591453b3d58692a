/*
 * Fills DummyData's academy lists with fixed entries: the gathering agenda, the quote images and
 * the tools catalogue. A method called from a static field initializer does the work. It therefore
 * runs once as part of the type's static initialization, before the static constructor body and
 * before any static member is first read.
 */
using System;
using System.Collections.Generic;
using TordaVia.Models.Academy;
using TordaVia.Models.Products;

namespace TordaVia.Services
{
    public partial class DummyData
    {
        public static List<ProductTestimoni> TestimoniZennora;

        // The academy's own lists (agenda, quotes, tools), filled before DummyData is first used.
        static readonly bool AcademyListsFilled = FillAcademyLists();

        /// <summary>
        /// Returns true only so the call can serve as a field's initial value; the method is run
        /// for the lists it assigns.
        /// </summary>
        static bool FillAcademyLists()
        {
            // In each agenda entry the maps link repeats the Latitude and Longitude values, so
            // moving a place means changing all three together.
            BRABEVIOAgendas = new List<BRABEVIOAgenda>
            {
                new BRABEVIOAgenda
                {
                    Description = "Gathering Agen Jakarta", City = "Jakarta", PlaceName = "Hotel Contoh Menteng",
                    Address = "Jl. Contoh Raya No. 10, Menteng, Jakarta Pusat", Date = new DateTime(2026, 3, 14, 19, 0, 0), TzLabel = "WIB",
                    Latitude = "-6.1959", Longitude = "106.8340", MapsUrl = "https://www.google.com/maps?q=-6.1959,106.8340",
                },
                new BRABEVIOAgenda
                {
                    Description = "Gathering Agen Bandung", City = "Bandung", PlaceName = "Gedung Contoh Dago",
                    Address = "Jl. Ir. H. Juanda No. 20, Coblong, Bandung", Date = new DateTime(2025, 11, 8, 13, 0, 0), TzLabel = "WIB",
                    Latitude = "-6.8915", Longitude = "107.6107", MapsUrl = "https://www.google.com/maps?q=-6.8915,107.6107",
                },
            };
            // Each quote is a bare image address, one string per picture, with no caption or id.
            Motivasi_All = new List<string>
            {
                "https://media.tordavia.example/quotes/quote-01.jpg",
                "https://media.tordavia.example/quotes/quote-02.jpg",
                "https://media.tordavia.example/quotes/quote-03.jpg",
                "https://media.tordavia.example/quotes/quote-04.jpg",
            };
            // BRABEVIOToolsPageViewModel copies this list when it is made. Price is kept as text,
            // and an entry with IsAvailable false is still listed.
            BRABEVIOToolsList = new List<BRABEVIOTool>
            {
                new BRABEVIOTool { Id = "0", Name = "Brosur Agen", Price = "25000", Image = "https://media.tordavia.example/tools/brosur.jpg", IsAvailable = true, Description = "Brosur layanan tiket dan PPOB, 50 lembar." },
                new BRABEVIOTool { Id = "1", Name = "Banner Toko", Price = "150000", Image = "https://media.tordavia.example/tools/banner.jpg", IsAvailable = true, Description = "Banner 1 x 2 m. Cara pasang: https://youtu.be/Bn4nrT0k0a1" },
                new BRABEVIOTool { Id = "2", Name = "Kaos Agen", Price = "85000", Image = "https://media.tordavia.example/tools/kaos.jpg", IsAvailable = false, Description = "Kaos katun berlogo, ukuran M sampai XL." },
            };
            return true;
        }
    }
}
