/*
 * Supplies sample data: a random set of six distinct amenity names, and a fixed list of image
 * URLs. The two members share no state, and each call builds a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordaVia.Services
{
    public partial class DummyData
    {
        public static List<string> AmenitiesGenerator()
        {
            // The pool has eleven names, so the loop below can always reach six distinct entries
            // and finish.
            var tempAmenities = new List<string>() { "AC", "Parking", "TV", "Swimming Pool", "WIFI", "Restaurant", "24H Front Desk", "Laundry", "Telephone", "Meeting Room", "Newspaper" };
            List<string> dummyAmenities = new List<string>();
            Random randomize = new Random();
            while (dummyAmenities.Count < 6)
            {
                // Draws an index from 0 to 10 at random; repeats can be drawn here and are
                // filtered below.
                string amenities = tempAmenities[randomize.Next(tempAmenities.Count)];
                // A candidate is kept only when the roll lands in 20..99 (80 of 100 values) and it
                // isn't already listed, so the order is random and no name appears twice.
                if (randomize.Next(100) >= 20 && dummyAmenities.IndexOf(amenities) < 0)
                    dummyAmenities.Add(amenities);
            }
            return dummyAmenities;
        }

        public static List<string> SAPAward
        {
            get
            {
                // Builds a new list on every get, so a caller can change the result without
                // affecting later reads.
                return new List<string>() {
                    "https://i.ibb.co/gP31WLq/1bpom-akuarine.png",
                    "https://i.ibb.co/JpJYSq4/1bpom-aluze.png",
                    "https://i.ibb.co/Zz4tkhV/1bpom-bioce.png",
                    "https://i.ibb.co/fDsYK1d/1bpom-elplus.png",
                    "https://i.ibb.co/YPXZSRv/1sgs-bioce.png",
                    "https://i.ibb.co/LYHmnB2/1sgs-aluze.png",
                    "https://i.ibb.co/5jWhFpj/airasia.png",
                    "https://i.ibb.co/0nfpT7J/apli.png",
                    "https://i.ibb.co/w64hm9W/asiata.png",
                    "https://i.ibb.co/pQ2SC7B/best-company.png",
                    "https://i.ibb.co/mccqRvh/best-quality.png",
                    "https://i.ibb.co/j5TKcRN/citylink-top-5.png",
                    "https://i.ibb.co/9ccDcDc/citylink.png",
                    "https://i.ibb.co/72J5n95/garuda-mitra.png",
                    "https://i.ibb.co/JQ5KDJx/garuda-top-growt.png",
                    "https://i.ibb.co/SRkfLXL/golden-midas-piala.png",
                    "https://i.ibb.co/6PY7jph/golden-midas.png",
                    "https://i.ibb.co/Hq5CPBy/iata.png",
                    "https://i.ibb.co/W5TBrjR/ppt-SAP-2018.jpg",
                    "https://i.ibb.co/m5NzVsS/siupL.png",
                    "https://i.ibb.co/s92gY0s/tdubpw.png",
                    "https://i.ibb.co/R4ZyDxx/yess-asia-brand-award.png"
                };
            }
        }
    }
}
