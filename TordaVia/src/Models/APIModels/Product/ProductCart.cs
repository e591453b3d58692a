/*
 * A cart line item for JSON and UI binding. Setting Quantity recomputes TotalPrice and Prices from
 * ProductDetail.RealPrice, and both Quantity and TotalPrice raise PropertyChanged so that bindings
 * refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductCart : INotifyPropertyChanged
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes a "quantity" value straight into this field, so deserializing
        /// does not run the Quantity setter and leaves TotalPrice and Prices unset.
        /// </summary>
        [JsonProperty("quantity")]
        private long _quantity;
        private long _totalPrice;


        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public long Quantity
        {
            get { return _quantity; }

            set
            {
                _quantity = value;
                // ProductDetail must be assigned before Quantity is set, because the setter reads
                // its RealPrice. The product of price and quantity is converted to long.
                TotalPrice = Convert.ToInt64(ProductDetail.RealPrice * value);
                Prices = Convert.ToInt64(ProductDetail.RealPrice * value); ;
                Console.WriteLine("CHENGD: " + TotalPrice.ToString());
                OnPropertyChanged("Quantity");
            }
        }
        public long Prices { get; set; }

        public bool IsFooter { get; set; }
        [JsonProperty("product_detail")]
        public CartProductDetail ProductDetail { get; set; }

        public long TotalPrice
        {
            get { return _totalPrice; }
            set
            {
                Console.WriteLine("CHENGD__: " + value.ToString());
                _totalPrice = value;
                OnPropertyChanged("TotalPrice");
            }
        }
        public long StepperValue { get; set; } = 500;
    }

}
