/*
 * Passenger data with change notification for binding: identity, nationality, passport, baggage
 * and train seat fields. It also computes labels for the title, the ID placeholder, the ID type
 * code that is sent and a one-line summary. FlightTravelerBaggDepartReturn holds one baggage
 * choice and notifies bound views on every change. FlightTravelerBagg groups these choices by
 * direction.
 */
using TordaVia.Models.APIModels.Flight;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TordaVia.Services;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TordaVia.Models.Flight
{
    public class FlightTraveler : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public enum Ages
        {
            Adult, Child, Infant
        }
        public int Title { get; set; }
        public bool IsFemale { get; set; }
        /// <summary>
        /// Title 0 gives "Mr", 1 gives "Mrs", and any other value, negatives included, gives "Ms";
        /// IsFemale plays no part.
        /// </summary>
        public string TitleStr
        {
            get
            {
                switch (Title)
                {
                    case 0:
                        return "Mr";
                    case 1:
                        return "Mrs";
                    default:
                        return "Ms";
                }
            }
        }
        public Ages Age { get; set; }
        public string Name { get; set; }
        public string IdNo { get; set; }
        public Constants.Nationality Nationality { get; set; }
        public Constants.Nationality PassCountry { get; set; }

        public string Phone{ get; set; }
        /// <summary>
        /// Adults get the wider ID hint; children and infants get the other one.
        /// </summary>
        public string AgeIdPlaceholder
        {
            get
            {
                return Age == Ages.Adult ? "No KTP / SIM / Paspor" : "KTP / KIA";
            }
        }
        public int Index { get; set; }
        public int Ids { get; set; }
        public int Id { get; set; }
        public int SelectedNat { get; set; }
        public Constants.Nationality SelectedNatCode { get; set; }
        public int SelectedPassNat { get; set; }
        public Constants.Nationality SelectedPassNatCode { get; set; }
        public DateTime Birthday { get; set; }
        /// <summary>
        /// Defaults to one year after the moment the object is created.
        /// </summary>
        public DateTime PassValidity { get; set; } = DateTime.Now.AddYears(1);
        public string Uid { get; set; }
        public string GffCode { get; set; }
        public int FlightIdx { get; set; }
        /// <summary>
        /// Starts as an empty container whose Depart and Return lists are still null.
        /// </summary>
        public FlightTravelerBagg MyBagg { get; set; } = new FlightTravelerBagg();
        public bool IsWasIncludeBag { get; set; }
        public bool IsWnaIds { get; set; }
        public string TrainWagonKode { get; set; }
        public string TrainSeatNo { get; set; }
        public string TrainWagonNO { get; set; }
        public string TrainSeatId { get; set; }
        public BaggageClz MedicalKitDep { get; set; }
        public BaggageClz MedicalKitRet { get; set; }
        /// <summary>
        /// Setting this notifies bound views; the other traveler properties don't notify.
        /// </summary>
        private FlightTravelerBaggDepartReturn _displayMyBag;
        public FlightTravelerBaggDepartReturn DisplayMyBag{
            get
            {
                return _displayMyBag;
            }
            set
            {
                _displayMyBag = value;
                OnPropertyChanged(nameof(DisplayMyBag));
            }
        }
        public string UidTipe { get; set; }
        /// <summary>
        /// A case-insensitive "pas" or "paspor" becomes "4". Otherwise the type is lowercased with
        /// "ktp" and "nik" replaced by "1", so "KTP" gives "1" and "SIM" gives "sim". A null type
        /// stays null.
        /// </summary>
        [JsonIgnore]
        public string UidTipeForSend
        {
            get
            {
                if (UidTipe?.ToLower() == "pas" || UidTipe?.ToLower() == "paspor") return "4";
                return UidTipe?.ToLower().Replace("ktp","1").Replace("nik","1");
            }
        }
        /// <summary>
        /// With a Uid, the prefix is "Nomor: " when Birthday's year is the maximum DateTime year,
        /// otherwise "ID: " for an empty type or the uppercased type, e.g. "KTP: 123". Without a
        /// Uid, it falls back to "Tlp: " plus the phone, then to "Lahir: " plus the birthday as
        /// day-month-year.
        /// </summary>
        [JsonIgnore]
        public string PhoneOrUid
        {
            get
            {
                return !string.IsNullOrEmpty(Uid) ? 
                    ((Birthday.Year == DateTime.MaxValue.Year ? "Nomor: " : (string.IsNullOrEmpty(UidTipe) ? "ID: " : UidTipe.ToUpper() + ": ")))+ Uid : (!string.IsNullOrEmpty(Phone) ? "Tlp: " + Phone : "Lahir: " + Birthday.ToString("dd-MM-yyyy"));
            }
        }
    }
    /// <summary>
    /// Baggage choices kept separately for the departing and returning trips.
    /// </summary>
    public class FlightTravelerBagg
    {
        public List<FlightTravelerBaggDepartReturn> Depart { get; set; }
        public List<FlightTravelerBaggDepartReturn> Return { get; set; }
    }
    public class FlightTravelerBaggAir
    {
        public string Ac { get; set; }
        public FlightTravelerBaggDepartReturn Baggage { get; set; }
    }

    public class FlightTravelerBaggDepartReturn : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// BagCode starts as "xx" until assigned; each setter in this class raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        private string _bagCode = "xx";
        public string BagCode
        {
            get
            {
                return _bagCode;
            }
            set
            {
                _bagCode = value;
                OnPropertyChanged(nameof(BagCode));
            }
        }
        private int _bagIdx;

        public int BagIdx
        {
            get
            {
                return _bagIdx;
            }
            set
            {
                _bagIdx = value;
                OnPropertyChanged(nameof(BagIdx));
            }
        }
        private int _bagWeight;
        public int BagWeight
        {
            get
            {
                return _bagWeight;
            }
            set
            {
                _bagWeight = value;
                OnPropertyChanged(nameof(BagWeight));
            }
        }
        private double _totalPrice;
        public double TotalPrice
        {
            get
            {
                return _totalPrice;
            }
            set
            {
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));
            }
        }
    }
}
