/*
 * Holds the app's sample data as public static model collections on a partial class, so any code
 * can read them without an instance. Fields declared here without initializers start as null until
 * some code assigns them. Two properties build their values on every read: PaymentPayments parses
 * an embedded JSON payment-method response with Newtonsoft.Json and returns its payment groups,
 * and PinDigits builds a six-slot PIN entry state. Because each read creates new objects, edits a
 * caller makes to a returned list do not carry over to the next read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TordaVia.Models.PPOB;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Academy;
using TordaVia.Models.Hotel;
using TordaVia.Models.Deposite;
using Newtonsoft.Json;
using TordaVia.Models.Products;
using TordaVia.Models.Train;
using TordaVia.Models.Dashboard;
using TordaVia.Models.Flight;

namespace TordaVia.Services {
	public partial class DummyData {
		/// <summary>
		/// Static and shared: every reader sees the same list instance, so adding or removing items
		/// here affects all other users of the field.
		/// </summary>
		public static List<PPOBTransaction> PpobTransactions;

		public static List<Leader> Leaders;

		public static List<BRABEVIOAgenda> BRABEVIOAgendas;
		public static List<BRABEVIOTool> BRABEVIOToolsList;

		public static List<Room> RoomList;

		public static List<Hotel> HotelList;

		/// <summary>
		/// Medali
		/// </summary>
		public static List<string> Achievements;
		//Motivasi
		public static List<string> Motivasi_All;

		public static List<HotelRegion> HotelReg;

		public static List<Rekening> DaftarRekening;

		public static List<BRABEVIOContent> AcademyContents;

		// 1. Testimoni Academy
		public static List<ProductTestimoni> Testimonies;

		//2, Testimoni Aluze
		public static List<ProductTestimoni> TestimoniAluze;

		// 3. Testimoni BioCe
		public static List<ProductTestimoni> TestimoniBioce;

		// 4. Testimoni Elplus
		public static List<ProductTestimoni> TestimoniElplus;

		// 5. Testimoni Akuarine
		public static List<ProductTestimoni> TestimoniAkuarine;

		// 6. Testimoni Volare
		public static List<ProductTestimoni> TestimoniVolare;

		// 7. Testimoni Dharling
		public static List<ProductTestimoni> TestimoniDarling;
		public static List<ProductTestimoni> TestimoniTehAnugerah;


		/*PPOB DATA*/
		public static List<PPOBMenu> PPOBmenuList;

		public static List<Product> Products;

		public static List<string> PopularSatationList;

		public static List<FlightFareDetail> FlightFareDetails;

		public static List<FlightTraveler> FlightTravelers;

		/*Dashboard Data*/
		public static List<SpecialOffer> SpecialOffers;
		public static List<MenuCircle> SlideLeftMenus;
		public static List<MenuCircle> AssociateMenus;
		public static List<MenuCircle> DashboardMenus;
		public static List<AirlineFilter> TransitFilters;
		/// <summary>
		/// Unlike the List fields, these two ObservableCollections raise change notifications, so
		/// anything bound to them sees items being added or removed.
		/// </summary>
		public static ObservableCollection<AirlineFilter> TicketSortBy;
		public static ObservableCollection<AirlineFilter> AirlineFilters;

		/// <summary>
		/// A property rather than a field: the JSON is parsed again on each access, so repeated
		/// reads return separate lists with separate PaymentPayment objects.
		/// </summary>
		public static List<PaymentPayment> PaymentPayments {
			get {
				// Shaped like an API reply, with a status block and a details block holding a
				// payments array. Each payment has an id, a name and services; each service
				// carries a status of 1 or 0, and the status-0 services also carry a message.
				string jsonTest =
					"{\n  \"status\": {\n    \"code\": 200,\n    \"confirm\": \"success\",\n    \"message\": [\n      \"Berhasil mendapatkan list payments\"\n    ]\n  },\n  \"details\": {\n    \"payments\": [\n      {\n        \"id\": \"00\",\n        \"name\": \"Saldo Deposit\",\n        \"services\": [\n          {\n            \"id\": \"grass\",\n            \"payment_method_id\": \"00\",\n            \"name\": \"Saldo Dompet\",\n            \"status\": 1,\n            \"admin\": 0,\n            \"images\": [\n              \"https://cdn.example/assets_new/images/payment/sap.png\"\n            ],\n            \"saldo\": \"4169520.00\"\n          }\n        ]\n      },\n      {\n        \"id\": \"01\",\n        \"name\": \"Kartu Kredit / Debit\",\n        \"services\": [\n          {\n            \"id\": \"credit\",\n            \"payment_method_id\": \"01\",\n            \"name\": \"Kartu Kredit\",\n            \"status\": 1,\n            \"admin\": 0,\n            \"images\": [\n              \"https://cdn.example/assets_new/images/payment/visa.png\",\n              \"https://cdn.example/assets_new/images/payment/mastercard.png\",\n              \"https://cdn.example/assets_new/images/payment/amex.png\",\n              \"https://cdn.example/assets_new/images/payment/jcb.png\"\n            ]\n          }\n        ]\n      },\n      {\n        \"id\": \"03\",\n        \"name\": \"Gerai Retail\",\n        \"services\": [\n          {\n            \"id\": \"alfamart\",\n            \"payment_method_id\": \"03\",\n            \"name\": \"Alfamart\",\n            \"status\": 1,\n            \"admin\": 0,\n            \"images\": [\n              \"https://cdn.example/assets_new/images/payment/alfamart.png\",\n              \"https://cdn.example/assets_new/images/payment/alfamidi.png\",\n              \"https://cdn.example/assets_new/images/payment/dandan.png\",\n              \"https://cdn.example/assets_new/images/payment/lawson.png\"\n            ]\n          }\n        ]\n      },\n      {\n        \"id\": \"11\",\n        \"name\": \"Virtual Account\",\n        \"services\": [\n          {\n            \"id\": \"va_bca\",\n            \"payment_method_id\": \"11\",\n            \"name\": \"BCA\",\n            \"status\": 0,\n            \"admin\": 0,\n            \"images\": [\n              \"https://cdn.example/assets_new/images/payment/bca.png\"\n            ],\n            \"message\": \"Sedang Maintenance\"\n          },\n          {\n            \"id\": \"va_bni\",\n            \"payment_method_id\": \"11\",\n            \"name\": \"BNI\",\n            \"status\": 0,\n            \"admin\": 0,\n            \"images\": [\n              \"https://cdn.example/assets_new/images/payment/bni.png\"\n            ],\n            \"message\": \"Sedang Maintenance\"\n          }\n        ]\n      }\n    ],\n    \"service_id\": 1\n  }\n}";
				// Deserializes the whole reply into GrassPaymentMethod; only the Details.Payments
				// part is used below.
				var example = JsonConvert.DeserializeObject<GrassPaymentMethod>(jsonTest);

				// ToList always builds a new list. With the embedded text this gives four groups,
				// with ids 00, 01, 03 and 11, in the order they appear in the JSON.
				return example.Details.Payments.ToList();
			}
		}


		/// <summary>
		/// Rebuilt on each read, so a caller can change IsFilled or Value on the returned items
		/// without affecting later reads.
		/// </summary>
		public static List<PinDigitModel> PinDigits {
			get {
				// Six slots where the first three are filled with digits. The last three set only
				// IsFilled = false, so their Value keeps the model's default.
				return new List<PinDigitModel>() {
					new PinDigitModel () {IsFilled = true, Value = "2"},
					new PinDigitModel () {IsFilled = true, Value = "7"},
					new PinDigitModel () {IsFilled = true, Value = "3"},
					new PinDigitModel () {IsFilled = false},
					new PinDigitModel () {IsFilled = false},
					new PinDigitModel () {IsFilled = false}
				};
			}
		}

		/// <summary>
		/// Plain static fields like those above, with no initializer here.
		/// </summary>
		public static List<Seat> TrainSeats;
		public static List<TrainTicket> TrainTickets;
	}
}
