/*
 * Bindable address model shared by the editor form and the address list. Every property setter
 * except Id raises PropertyChanged with the property's name, even when the new value equals the
 * old one. Setting Location also derives LocationString.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TordaVia.Models.APIModels.Product;

namespace TordaVia.ViewModels.Help
{
    public class UserAddress : INotifyPropertyChanged
    {
        string _namaAlamat;

        string _namaPenerima;

        bool _isPrimary;

        string _phone;

        LocationObj _location;
        /// <summary>
        /// Starts empty, so the view shows no location text until a location with an Id is
        /// assigned.
        /// </summary>
        string _locationString = "";
        string _kodePos;
        string _detailAlamat;

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string NamaAlamat
        {
            get => _namaAlamat;
            set
            {
                _namaAlamat = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain property with no change notification; it carries the server identifier that update
        /// and delete requests send.
        /// </summary>
        public string Id { get; set; }

        public string NamaPenerima
        {
            get => _namaPenerima;
            set
            {
                _namaPenerima = value;
                OnPropertyChanged();
            }
        }

        public bool IsPrimary
        {
            get => _isPrimary;
            set
            {
                _isPrimary = value;
                OnPropertyChanged();
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged();
            }
        }

        public LocationObj Location
        {
            get => _location;
            set
            {
                _location = value;
                // The setter reads value.Id, so it expects a non-null location. LocationString is
                // rebuilt as "SubDistric, City, Province" only when Id is non-empty; otherwise it
                // keeps its previous text.
                if (!string.IsNullOrEmpty(value.Id))
                {
                    LocationString = $"{value.SubDistric}, {value.City}, {value.Province}";
                }
                OnPropertyChanged();
            }
        }

        public string LocationString
        {
            get => _locationString;
            set
            {
                _locationString = value;
                OnPropertyChanged();
            }
        }

        public string KodePos
        {
            get => _kodePos;
            set
            {
                _kodePos = value;
                OnPropertyChanged();
            }
        }

        public string DetailAlamat
        {
            get => _detailAlamat;
            set
            {
                _detailAlamat = value;
                OnPropertyChanged();
            }
        }
    }
}
