/*
 * Holds the flight API's payment models. PaymentPayment groups PaymentService options into an
 * expandable list. PaymentService carries one option's check state, fees and status. ReportPayment
 * describes a created payment with its bank details, and two response wrappers return a payment
 * URL. The two view-facing classes implement INotifyPropertyChanged so bindings refresh when the
 * expand or check state changes. ReportPayment keeps its dates as strings and parses them on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TordaVia.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Flight {
    /// <summary>
    /// A payment category whose Services can be expanded or collapsed. _arrowIcon starts as the
    /// right-pointing chevron to match _isExpand's false default.
    /// </summary>
    public class PaymentPayment : INotifyPropertyChanged {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("services")]
        public ObservableCollection<PaymentService> Services { get; set; }

        private string _arrowIcon = "icon_chevron_right.png";
        private bool _isExpand;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given, though the
        /// setters here pass nameof explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsExpanded {
            get => _isExpand;
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set {
                _isExpand = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Each read of ToggleExpanded builds a new Command, but the state lives in this object, so
        /// every instance toggles the same flag. It flips IsExpanded first and then picks the
        /// chevron from the new value: down when expanded, right when collapsed. This keeps icon
        /// and state in step.
        /// </summary>
        public ICommand ToggleExpanded => new Command(()
                                                          => {
                                                          IsExpanded = !IsExpanded;
                                                          ArrowIcon =
                                                              IsExpanded
                                                                  ? "icon_chevron_down.png"
                                                                  : "icon_chevron_right.png";
                                                          });

        public string ArrowIcon {
            get => _arrowIcon;
            set {
                _arrowIcon = value;
                OnPropertyChanged(nameof(ArrowIcon));
            }
        }
    }

    /// <summary>
    /// One price line of a service: a Price with its Admin and Commission amounts.
    /// </summary>
    public class PriceServicePayment {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("admin")]
        public double Admin { get; set; }

        [JsonProperty("commission")]
        public double Commission { get; set; }
    }

    public class PaymentService : INotifyPropertyChanged {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Compares Id with "grass" using case-sensitive ordinal Equals. A null Id throws
        /// NullReferenceException.
        /// </summary>
        public bool IsGrass => Id.Equals("grass");

        public bool IsChecked {
            get => _isChecked;
            // CheckedImg is updated before the notifications and has no notifying setter of its
            // own, so this setter raises PropertyChanged for it too. Assigning CheckedImg directly
            // does not refresh bindings.
            set {
                CheckedImg = value ? "icon_check_fill.png" : "icon_check_null.png";
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                OnPropertyChanged(nameof(CheckedImg));
            }
        }

        [JsonProperty("payment_method_id")]
        public string PaymentMethodId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public long Status { get; set; }

        /// <summary>
        /// Only status 0 counts as unavailable; every other value, negatives included, counts as
        /// available.
        /// </summary>
        public bool IsNotAvailable => Status == 0;

        [JsonProperty("admin")]
        public double Admin { get; set; }

        [JsonProperty("price")]
        public List<PriceServicePayment> PriceServicePayment { get; set; }

        [JsonProperty("saldo")]
        public double Saldo { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("images")]
        public List<Uri> Images { get; set; }

        /// <summary>
        /// Starts as the unchecked icon, matching _isChecked's false default.
        /// </summary>
        public string CheckedImg { get; set; } = "icon_check_null.png";
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ReportPayment {
        [JsonProperty("payment_method_id")]
        public string PaymentMethodId { get; set; }

        [JsonProperty("payment_service_id")]
        public string PaymentServiceId { get; set; }

        [JsonProperty("service_id")]
        public string ServiceId { get; set; }

        [JsonProperty("payment_merchant_id")]
        public string PaymentMerchantId { get; set; }

        [JsonProperty("payment_code")]
        public string PaymentCode { get; set; }

        [JsonProperty("total_payment")]
        public double TotalPayment { get; set; }

        [JsonProperty("admin")]
        public double Admin { get; set; }

        [JsonProperty("commission")]
        public double Commission { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("created_date")]
        public string CreatedDateString { get; set; }

        [JsonIgnore]
        public DateTime CreatedDate {
            get {
                // DateTime.Parse uses the current culture. A null, empty or unparseable
                // created_date is caught and yields DateTime.MinValue, so callers must treat
                // MinValue as "no date".
                try {
                    return DateTime.Parse(CreatedDateString);
                } catch (Exception e) {
                    return DateTime.MinValue;
                }
            }
        }

        [JsonIgnore]
        public DateTime ExpiredAt {
            get {
                // Uses the same fallback as CreatedDate: any parse failure on expired_at gives
                // DateTime.MinValue.
                try {
                    return DateTime.Parse(ExpiredAtString);
                } catch (Exception e) {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Typed as object so payment_date deserializes whatever JSON shape it arrives in.
        /// </summary>
        [JsonProperty("payment_date")]
        public object PaymentDate { get; set; }

        [JsonProperty("expired_at")]
        public string ExpiredAtString { get; set; }

        [JsonProperty("images")]
        public List<Uri> Images { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Case-sensitive match on "alfamart". A null PaymentServiceId throws
        /// NullReferenceException.
        /// </summary>
        public bool IsAlfamart => PaymentServiceId.Equals("alfamart");

        [JsonProperty("bank")]
        public PaymentBank Bank { get; set; }
    }

    public class PaymentBank {
        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }
    }

    /// <summary>
    /// Like PaymentUrisResponse, this carries a StatusDom and a url. Here the url is converted into
    /// a Uri, while PaymentUrisResponse keeps the raw string.
    /// </summary>
    public class PaymentCreateModel {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public Details Details { get; set; }
    }

    public class Details {
        [JsonProperty("url")]
        public Uri Url { get; set; }
    }

    public class PaymentUrisResponse {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public UriDetails Details { get; set; }
    }

    public class UriDetails {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
