/*
 * Declares the backend's REST endpoints as a Refit interface, from which Refit builds an HTTP
 * client at run time, so no request logic lives here. Each method maps to one relative path:
 * [Body] arguments are serialized to JSON, [Header("Authorization")] strings become the
 * Authorization header, and other plain arguments that are not in the path go into the query
 * string. Methods returning a model have the response JSON deserialized into it and throw on a
 * failing status, while methods returning HttpResponseMessage hand back the raw response for the
 * caller to inspect. The interface keeps no session state, so callers pass the authorization
 * string on every protected call. The one multipart method overrides the JSON Content-Type and
 * uploads an image stream as a form part named image, with client_id and id in the query.
 */
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using TordaVia.Models.Academy;
using TordaVia.Models.Dashboard;
using TordaVia.Models.Flight;
using TordaVia.Models.Products;
using TordaVia.Models.Hotel;
using TordaVia.Models.Train;
using TordaVia.Models.APIModels.Login;
using TordaVia.Models.APIModels.SubAgent;
using TordaVia.Models.APIModels.Deposite;
using TordaVia.Models.APIModels.Product;

using System.Threading;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.APIModels.Train;
using static TordaVia.Models.APIModels.Ship.ShipModel;
using TordaVia.Models.APIModels.Ship;
using TordaVia.Models.APIModels;
using TordaVia.Models.APIModels.Login.PersonalProfile;

namespace TordaVia.Services.API
{
    /// <summary>
    /// The interface-wide Headers attribute adds this JSON Content-Type to every method. A
    /// method-level Headers attribute for the same header, as on the transfer upload, takes
    /// precedence for that method only.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IGrassAPI
    {
        //=============== AUTH SECTION ==============
        [Get("/get_token")]
        Task<LoginModel> GetToken();

        /// <summary>
        /// Besides the JSON credentials body, the unattributed x argument is not part of the path,
        /// so Refit sends it as a query parameter named x. No Authorization header is sent here.
        /// </summary>
        [Post("/get_access")]
        Task<LoginModel> Login([Body] UserLogin user, string x);

        /// <summary>
        /// The authorization string is placed in the header exactly as given, so any scheme prefix
        /// must already be part of the value the caller passes.
        /// </summary>
        [Post("/refresh_token")]
        Task<LoginModel> RefreshToken([Body] UserLogin user, [Header("Authorization")] string authorization);

        /// <summary>
        /// The body is typed object, so an anonymous object or a dictionary can be sent. Its JSON
        /// property names come from the runtime type, which means the caller, not this signature,
        /// decides which fields the server receives.
        /// </summary>
        [Post("/users/set_pin")]
        Task<LoginModel> SetupPin([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Same shape as SetupPin: an untyped JSON body plus the header, with the reply read into
        /// LoginModel.
        /// </summary>
        [Post("/users/change_pin")]
        Task<LoginModel> ChangePin([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Like the other PIN calls, it has no CancellationToken, so the caller cannot abort it
        /// through Refit once it starts.
        /// </summary>
        [Post("/users/reset_pin")]
        Task<LoginModel> ResetPin([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// SubAgentResetPasswd posts to this same path but reads the reply as
        /// ResetPasswordRespModel and accepts a cancellation token. This declaration reads it as
        /// LoginModel instead.
        /// </summary>
        [Post("/users/reset_password")]
        Task<LoginModel> ResetPassword([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Another untyped-body call that reuses LoginModel as its response shape.
        /// </summary>
        [Post("/users/change_phone")]
        Task<LoginModel> ChangePhoneNumber([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// code defaults to null so callers can omit it. When a value is supplied, it is sent as
        /// the query parameter code. This POST carries no body.
        /// </summary>
        [Post("/home")]
        Task<LoginModel> GetHome([Header("Authorization")] string authorization, [AliasAs("code")] string code = null);

        /// <summary>
        /// Returns the raw HttpResponseMessage, so an error status does not throw. The caller
        /// checks the status and is responsible for disposing the response.
        /// </summary>
        [Post("/logout")]
        Task<HttpResponseMessage> Logout([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// The balance reply is read into UserDepositeModel, and an error status surfaces as an
        /// exception rather than as an empty model.
        /// </summary>
        [Post("/deposits/balance")]
        Task<UserDepositeModel> CheckDeposite([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// The CancellationToken is passed to the HTTP send, so cancelling it abandons the request
        /// and the returned task ends as canceled.
        /// </summary>
        [Post("/supports/news")]
        Task<NewsDataModel> GetLatestNews(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Unauthenticated GET whose reply is read into the same BRABEVIOToolModel shape that
        /// GetAllBRABEVIOTools uses.
        /// </summary>
        [Get("/contents/peraih-reward")]
        Task<BRABEVIOToolModel> GetPeraih();

        /// <summary>
        /// ids is neither in the path nor marked as body, so it travels as the query parameter
        /// news_id. The POST itself has no body.
        /// </summary>
        [Post("/supports/news/detail")]
        Task<NewsSingleDataModel> GetDetailNews([AliasAs("news_id")] string ids, [Header("Authorization")] string authorization);

        //Airline
        [Get("/airports/domestic")]
        Task<List<Airport>> GetDomesticAirport();

        /// <summary>
        /// Like the domestic list, this is a plain GET with no Authorization header, and the JSON
        /// array maps directly to a List&lt;Airport&gt;.
        /// </summary>
        [Get("/airports/international")]
        Task<List<Airport>> GetIntlAirport();

        /// <summary>
        /// GetScheduleIntl posts to this same path with a SearchIntl body. Here the reply is
        /// deserialized into ScheduleDomesticModel, so a failing status throws instead of being
        /// returned.
        /// </summary>
        [Post("/airlines/get_schedule")]
        Task<ScheduleDomesticModel> GetScheduleDomestic(
            [Body] SearchDomestic form, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Unlike the domestic search, this returns the raw response, leaving the caller to check
        /// the status and parse the body itself.
        /// </summary>
        [Post("/airlines/get_schedule")]
        Task<HttpResponseMessage> GetScheduleIntl(
            [Body] SearchIntl form, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Posts a ScheduleClass body but reads the reply into the same ScheduleDomesticModel as
        /// the domestic schedule search.
        /// </summary>
        [Post("/airlines/get_schedule_class")]
        Task<ScheduleDomesticModel> GetScheduleClass(
            [Body] ScheduleClass form, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// GetFaresIntl posts to this same path with a SearchIntl body and reads the same
        /// FareUpdated result.
        /// </summary>
        [Post("/airlines/get_fare")]
        Task<FareUpdated> GetFares(
            [Body] SearchDomestic form, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The international counterpart of GetFares: same path and result type, different body
        /// type.
        /// </summary>
        [Post("/airlines/get_fare")]
        Task<FareUpdated> GetFaresIntl(
            [Body] SearchIntl form,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// ReportQuery is also the body type of the pulsa, PPOB and hotel report calls, so one
        /// query object shape serves all four report lists.
        /// </summary>
        [Post("/airlines/reports")]
        Task<FlightReportModel> GetFlightReport(
            [Body] ReportQuery inquiry, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// A Dictionary&lt;string, string&gt; body serializes as a flat JSON object. Every value,
        /// including numbers, is therefore sent as a JSON string.
        /// </summary>
        [Post("/airlines/reports/detail")]
        Task<FlightReportDetailModel> GetFlightReportDetail(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Returns the raw response, so the caller must read the status and body itself.
        /// </summary>
        [Post("/airlines/booking")]
        Task<HttpResponseMessage> FlightBooking(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Like FlightBooking, this posts a string dictionary and returns the raw response, but to
        /// the booking_issued path.
        /// </summary>
        [Post("/airlines/booking_issued")]
        Task<HttpResponseMessage> FlightBookingIssued(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Shares the FlightCancelBooking response type with FlightIssued below.
        /// </summary>
        [Post("/airlines/cancel_booking")]
        Task<FlightCancelBooking> FlightCancelBooking(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Reads its reply into FlightCancelBooking, the same model the cancel call uses.
        /// </summary>
        [Post("/airlines/issued")]
        Task<FlightCancelBooking> FlightIssued(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// FlightRebookRequest sends the same FlightRefundReq body type and reads the same
        /// FlightRefundRespModel.
        /// </summary>
        [Post("/airlines/refund")]
        Task<FlightRefundRespModel> FlightRefundRequest(
            [Body] FlightRefundReq data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Refund reports and rebook reports share FlightRefundReportModel. Only the path differs.
        /// </summary>
        [Post("/airlines/refund/report")]
        Task<FlightRefundReportModel> GetRefundReport(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The refund detail and the refund confirmation both read into FlightRefundDetailModel.
        /// </summary>
        [Post("/airlines/refund/report/detail")]
        Task<FlightRefundDetailModel> GetRefundReportDetail(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Posts to the confirmed path and reads the same detail model as the report detail.
        /// </summary>
        [Post("/airlines/refund/confirmed")]
        Task<FlightRefundDetailModel> ConfirmRefund(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Mirrors FlightRefundRequest on the rebook path, with identical body and response types.
        /// </summary>
        [Post("/airlines/rebook")]
        Task<FlightRefundRespModel> FlightRebookRequest(
            [Body] FlightRefundReq data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The rebook report list, read into the refund report model.
        /// </summary>
        [Post("/airlines/rebook/report")]
        Task<FlightRefundReportModel> GetRebookReport(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The rebook detail read, sharing FlightRefundDetailModel with the refund detail calls.
        /// </summary>
        [Post("/airlines/rebook/report/detail")]
        Task<FlightRefundDetailModel> GetRebookReportDetail(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Confirms a rebook and reads back the same detail model as the rebook detail call.
        /// </summary>
        [Post("/airlines/rebook/confirmed")]
        Task<FlightRefundDetailModel> ConfirmRebook(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Mobile/Pulsa PPOB
        [Post("/pulsa/operators")]
        Task<PulsaOperatorModel> GetPulsaOperator(
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// String-only dictionary body, so each value arrives at the server as a JSON string.
        /// </summary>
        [Post("/pulsa/nominal")]
        Task<PulsaNominalModel> GetPulsaNominal(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Takes only the header: there is no body and no CancellationToken on this POST.
        /// </summary>
        [Post("/pulsa/nominal/indosat")]
        Task<IndosatComGetNominal> GetIndosatcomNominal([Header("Authorization")] string authorization);

        /// <summary>
        /// Posts a typed PulsaInquiry object, so its JSON field names come from that model's
        /// serialization.
        /// </summary>
        [Post("/pulsa/inquiry")]
        Task<PulsaInquiryModel> GetPulsaInquiry(
            [Body] PulsaInquiry inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The purchase body is a PulsaBuy model, and the reply is read into PulsaBuyModel.
        /// </summary>
        [Post("/pulsa/transaction")]
        Task<PulsaBuyModel> PulsaTransaction(
            [Body] PulsaBuy inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Uses the same ReportQuery body as the flight, PPOB and hotel report lists.
        /// </summary>
        [Post("/pulsa/reports")]
        Task<PulsaReportModel> GetPulsaReport(
            [Body] ReportQuery inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// POST with no body, so the Authorization header is the only request data.
        /// </summary>
        [Post("/ppob/services")]
        Task<PPOBModel> GetPPOBServices(
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The fully qualified Dictionary is the same type imported through
        /// System.Collections.Generic. This call and GetPPOBServices both read into PPOBModel.
        /// </summary>
        [Post("/ppob/services/products")]
        Task<PPOBModel> GetPPOBProducts(
            [Body] System.Collections.Generic.Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Returns the raw response, so a failed inquiry does not throw and the caller inspects the
        /// status itself.
        /// </summary>
        [Post("/ppob/inquiry")]
        Task<HttpResponseMessage> PPOBInquiry(
            [Body] PPOBInquiryQuery inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Dictionary&lt;string, object&gt; lets values keep their JSON types, such as numbers or
        /// nested objects, unlike the string-only dictionaries used by the booking calls.
        /// </summary>
        [Post("/ppob/transaction")]
        Task<PPOBTransactionModel> PPOBTrans(
            [Body] Dictionary<string, object> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Reads into PulsaReportModel, the same shape as the pulsa report, from its own path.
        /// </summary>
        [Post("/ppob/reports")]
        Task<PulsaReportModel> GetPPOBReport(
            [Body] ReportQuery inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// No CancellationToken, unlike most report calls in this interface.
        /// </summary>
        [Post("/ppob/reports/detail")]
        Task<PpobDetailModel> GetPPOBReportDetail([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Keyword search with an untyped JSON body, read into HotelSearchResult.
        /// </summary>
        [Post("/hotels/search_keyword")]
        Task<HotelSearchResult> HotelSearchByKeyword(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// page goes into the query string while the filters go into the JSON body. For example,
        /// page 2 produces a request to /hotels/search_city?page=2.
        /// </summary>
        [Post("/hotels/search_city")]
        Task<HotelSearchListResult> HotelSearchByCity(
            [Body] Dictionary<string, object> data,
            [Query("page")] int page,
            [Header("Authorization")] string authorization
        );

        /// <summary>
        /// Same paging pattern as the city search, with an object dictionary body and page in the
        /// query.
        /// </summary>
        [Post("/hotels/search_country")]
        Task<HotelSearchListResult> HotelSearchByCountry(
            [Body] Dictionary<string, object> data,
            [Query("page")] int page,
            [Header("Authorization")] string authorization
        );

        /// <summary>
        /// GET without an Authorization header. Only the cancellation token is passed.
        /// </summary>
        [Get("/hotels/cities/domestic")]
        Task<List<HotelCity>> GetHotelCity(CancellationToken cancellationToken);

        /// <summary>
        /// The international city list has the same shape as the domestic one.
        /// </summary>
        [Get("/hotels/cities/international")]
        Task<List<HotelCity>> GetHotelIntlCity(CancellationToken cancellationToken);

        /// <summary>
        /// HotelSearch, HotelSearchNext, HotelSearchKW and HotelSearchSort all post a
        /// HotelSearchQuery to different paths and return the raw response.
        /// </summary>
        [Post("/hotels/search_hotel")]
        Task<HttpResponseMessage> HotelSearch(
            [Body] HotelSearchQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Same body type and raw response as HotelSearch, sent to the next-page path.
        /// </summary>
        [Post("/hotels/search_hotel_next")]
        Task<HttpResponseMessage> HotelSearchNext(
            [Body] HotelSearchQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Keyword variant that posts the same HotelSearchQuery body.
        /// </summary>
        [Post("/hotels/search_hotel_keyword")]
        Task<HttpResponseMessage> HotelSearchKW(
            [Body] HotelSearchQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Sort variant that posts the same HotelSearchQuery body.
        /// </summary>
        [Post("/hotels/search_hotel_sort")]
        Task<HttpResponseMessage> HotelSearchSort(
            [Body] HotelSearchQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Detail lookup with an untyped body, read into HotelDetailModel.
        /// </summary>
        [Post("/hotels/detail")]
        Task<HotelDetailModel> HotelDetail(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Posts a string-only dictionary to the booking path and returns the raw response.
        /// </summary>
        [Post("/hotels/booking")]
        Task<HttpResponseMessage> HotelJustBooking(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Same body and raw response as HotelJustBooking, but on the booking_issued path.
        /// </summary>
        [Post("/hotels/booking_issued")]
        Task<HttpResponseMessage> HotelBooking(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Reads into PaymentUrisResponse, as do the order and airline payment URL calls, and has
        /// no cancellation token.
        /// </summary>
        [Post("/hotels/payments/url")]
        Task<PaymentUrisResponse> CreateUriForPaymentHotel([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Uses the shared ReportQuery body, like the flight and pulsa reports.
        /// </summary>
        [Post("/hotels/reports")]
        Task<HotelReportModel> GetHotelReport(
            [Body] ReportQuery inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// System.Object is the same as object, so any serializable value can be posted.
        /// </summary>
        [Post("/hotels/reports/detail")]
        Task<HotelTransDetailModel> GetHotelReportDetail(
            [Body] System.Object inquiry,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Train
        [Get("/trains/stations")]
        Task<List<TrainStation>> GetTrainStations(CancellationToken cancellationToken);

        /// <summary>
        /// Posts a typed TrainScheduleQuery and reads the schedule into TrainScheduleModel.
        /// </summary>
        [Post("/trains/get_schedule")]
        Task<TrainScheduleModel> TrainSearchSchedule(
            [Body] TrainScheduleQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Reuses TrainScheduleQuery as the body for the seat lookup, so one query object can serve
        /// both calls.
        /// </summary>
        [Post("/trains/get_seat")]
        Task<TrainSeatModel> TrainGetSeats(
            [Body] TrainScheduleQuery data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Train report list with an untyped body.
        /// </summary>
        [Post("/trains/reports")]
        Task<TrainReportModel> GetTrainReport(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Train report detail, read into TrainReportDetailModel.
        /// </summary>
        [Post("/trains/reports/detail")]
        Task<TrainReportDetailModel> GetTrainReportDetail(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// String-only dictionary body, with the issued booking read into TrainIssuedModel.
        /// </summary>
        [Post("/trains/booking_issued")]
        Task<TrainIssuedModel> TrainBookingIssued(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        ///  DEPOSIT SECTION
        /// </summary>

        [Post("/deposits/histories")]
        Task<DepositHistoryModel> GetBukuSaldo(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Top-up ticket history, separate from the balance history that GetBukuSaldo reads.
        /// </summary>
        [Post("/deposits/ticket/histories")] 
        Task<TopupHistoryModel> GetTopupTicketHistory(
            [Body] object data, 
            [Header("Authorization")] string authorization, 
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Creates a top-up ticket from an untyped body and reads the reply into TopupModel.
        /// </summary>
        [Post("/deposits/ticket")]
        Task<TopupModel> TopupDepositeRequest(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Cancels a top-up ticket and reads the reply into CancelDepositModel.
        /// </summary>
        [Post("/deposits/ticket/cancel")]
        Task<CancelDepositModel> TopupDepositeCancel(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Bank list request with an untyped body and a cancellation token.
        /// </summary>
        [Post("/deposits/bank_lists")]
        Task<BankListModel> GetBankList(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Confirm Transfer and Upload
        [Headers("Content-Type: multipart/form-data; boundary=----MyGreatBoundary")]
        [Multipart("----MyGreatBoundary")]
        [Post("/deposits/ticket/transfer")]
        Task<HttpResponseMessage> ConfirmTransferAndUpload(
            [Query] string client_id,
            [Query] string id,
            [AliasAs("image")] StreamPart stream,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// 
        /// CUSTOMER EDUCATIONS SECTION
        /// 

        [Get("/exec")]
        Task<BrabevioProductModel> GetAllProducts(CancellationToken cancellationToken);

        /// <summary>
        /// /exec is shared by many GET methods. Each one differs only in the query parameter name
        /// set with AliasAs and in the model its JSON is read into. For example, a value t here
        /// requests /exec?testi_id=t.
        /// </summary>
        [Get("/exec")]
        Task<ProductTestimoniModel> GetProductTestimoni([AliasAs("testi_id")] string testi_id, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as the query parameter brabevio_content.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOContents([AliasAs("brabevio_content")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as brabevio_produk.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOProdukTestimoni([AliasAs("brabevio_produk")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as penyakit.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOTestiPenyakit([AliasAs("penyakit")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as brabevio_video_produk.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOProdukPenjelasan([AliasAs("brabevio_video_produk")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the /exec content calls, this one posts with an Authorization header and no body,
        /// and reads into BRABEVIOContentModelGrass.
        /// </summary>
        [Post("/contents/demo-produk-minreal")]
        Task<BRABEVIOContentModelGrass> GetBRABEVIOProdukPenjelasanMinreal([Header("Authorization")] string authorization);

        /// <summary>
        /// Sends its argument as edukasi.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOEdukasi([AliasAs("edukasi")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as brabevio_live.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOLive([AliasAs("brabevio_live")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as iklanvideo.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetVideoIklan([AliasAs("iklanvideo")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as enctut.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOTutorial([AliasAs("enctut")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// Sends its argument as landing. Like GetAllBanner below, it has no CancellationToken.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOContentModel> GetBRABEVIOLandingpage([AliasAs("landing")] string cc);

        /// <summary>
        /// Sends its argument as banner and reads the reply into SpecialOfferModel.
        /// </summary>
        [Get("/exec")]
        Task<SpecialOfferModel> GetAllBanner([AliasAs("banner")] string cc);

        /// <summary>
        /// Reads the same SpecialOfferModel as GetAllBanner, but from a fixed path with no query
        /// parameter.
        /// </summary>
        [Get("/banners/home")]
        Task<SpecialOfferModel> GetAllBannerNew();

        /// <summary>
        /// Sends its argument as brabevio_tools, with a reply shape shared by GetPeraih.
        /// </summary>
        [Get("/exec")]
        Task<BRABEVIOToolModel> GetAllBRABEVIOTools([AliasAs("brabevio_tools")] string cc, CancellationToken cancellationToken);

        /// <summary>
        /// POST without a body: comment and react both travel as query parameters, with react
        /// written as a decimal integer.
        /// </summary>
        [Post("/exec")]
        Task<TrelloPosterResponse> PostToTrello([AliasAs("comment")] string comment, [AliasAs("react")] int react);

        /// <summary>
        /// All three arguments go into the query string of this GET under their AliasAs names. The
        /// raw response is returned, so the caller reads the status and content itself.
        /// </summary>
        [Get( "/login/login.asp")]
        Task<HttpResponseMessage> SapSetBinding(
            [AliasAs("userid")] string userid,
            [AliasAs("rqid")] string rqid,
            [AliasAs("password")] string password
        );

        //SubAgent List
        [Post("/users/subagent")]
        Task<SubAgentListModel> GetSubAgentList(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //register subagent
        [Post("/users/subagent/registration")]
        Task<SubAgentNewModel> RegisterSubAgent(
            [Body] SubAgentObj data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //register subagent version 2
        [Post("/users/subagent/registration_v2")]
        Task<SubAgentNewModel> RegisterSubAgent2(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //register free user
        [Post("/users/subagent/referral_registration")]
        Task<SubAgentNewModel> RegisterFreeUser(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //subagent configuration
        [Post("/users/subagent/configuration")]
        Task<SubAgentNewModel> SubAgentConfig(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //reset Device
        [Post("/users/reset_device")]
        Task<SubAgentNewModel> SubAgentResetDevice(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //reset Password
        [Post("/users/reset_password")]
        Task<ResetPasswordRespModel> SubAgentResetPasswd(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //change Password
        [Post("/users/change_password")]
        Task<ResetPasswordRespModel> SubAgentChangePasswd(
            [Body] object data,
            [Header("Authorization")] string authorization
        );

        //update location
        [Post("/locations/update")]
        Task<HttpResponseMessage> UpdateLocation(
            [Body] object data,
            [Header("Authorization")] string authorization
        );

        //update config
        [Post("/locations/config")]
        Task<LocationConfigResult> ConfigLocation(
            [Body] object data,
            [Header("Authorization")] string authorization
        );

        //referral_registration
        [Post("/users/subagent/referral_registration")]
        Task<LoginModel> RegisterFree([Body] object data);

        //upgrade the user level
        [Post("/users/upgrade")]
        Task<UserLevelsResponse> GetAvailableUpgradeLevel([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Shares UserLevelsResponse with the upgrade call declared just before it.
        /// </summary>
        [Post("/orders/confirmation")]
        Task<UserLevelsResponse> OrderFormConfirm([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Store, list and destroy of travelers all read the same TravelerDataModel.
        /// </summary>
        [Post("/passengers/store")]
        Task<TravelerDataModel> SaveUpdateTraveler([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Lists travelers with an untyped body and the header.
        /// </summary>
        [Post("/passengers")]
        Task<TravelerDataModel> GetTravelers([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Deletes a traveler and reads back a TravelerDataModel.
        /// </summary>
        [Post("/passengers/destroy")]
        Task<TravelerDataModel> DelTraveler([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// The personal and company profile edits both read PersonalProfileResponse.
        /// </summary>
        [Post("/profiles/update_user")]
        Task<PersonalProfileResponse> EditPersonalProfile([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// Company profile edit on its own path, with the same response type as the personal edit.
        /// </summary>
        [Post("/profiles/update_travel")]
        Task<PersonalProfileResponse> EditCompanyProfile([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// The profile read comes back as LoginModel, the same model the auth calls use, from a
        /// string-only dictionary body.
        /// </summary>
        [Post("/profiles")]
        Task<LoginModel> GetPersonalProfile(
            [Body] Dictionary<string, string> data, 
            [Header("Authorization")] string authorization
        );

        /// <summary>
        /// Cart update with an untyped body, read into AddToCartModel.
        /// </summary>
        [Post("/carts/update")]
        Task<AddToCartModel> ProductAddToCart(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Reads the cart into ProductCartModel.
        /// </summary>
        [Post("/carts")]
        Task<ProductCartModel> GetProductCarts(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The product list reply uses ProductListModel, the same type as the stockist product
        /// calls.
        /// </summary>
        [Post("/products")]
        Task<ProductListModel> GetProducts(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Product detail shares GetProductDetail with the stockist detail call.
        /// </summary>
        [Post("/products/show")]
        Task<GetProductDetail> GetProductDetail(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// OrderProduct and CreateOrderProduct both read ProductReportDetailModel, but they post to
        /// different paths.
        /// </summary>
        [Post("/orders")]
        Task<ProductReportDetailModel> OrderProduct(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Returns the raw response, so the caller judges success from the status.
        /// </summary>
        [Post("/orders/cancel")]
        Task<HttpResponseMessage> CancelOrderProduct(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Order creation on its own path, read into the same detail model as OrderProduct.
        /// </summary>
        [Post("/orders/create")]
        Task<ProductReportDetailModel> CreateOrderProduct(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Payment by Order Orders/payments/url
        [Post("/orders/payments/url")]
        Task<PaymentUrisResponse> CreateOrderProductUrl(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Cancel payment by Order
        [Post("/payments/cancel")]
        Task<HttpResponseMessage> CancelOrderProductUrl(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Get Product Report
        [Post("/orders/reports")]
        Task<ProductReportModel> GetProductReport(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );


        //Get Product Report Detail
        [Post("/orders/reports/detail")]
        Task<ProductReportDetailModel> GetProductReportDetail(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Product Stockists

        //get product for stockists
        [Post("/stockists/products")]
        Task<ProductListModel> GetStockiestProducts([Header("Authorization")] string authorization);

        //get product plus stockists price
        [Post("/stockists/products/show")]
        Task<GetProductDetail> GetStockiestDetailProducts(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //set product postage subsidi            
        [Post("/stockists/products/postage_subsidies")]
        Task<ProductListModel> SetSubsidiOngkirStockiestProducts(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //set semua subsidi stokist
        [Post("/stockists/data/postage_subsidies")]
        Task<ProductListModel> SetSubsidiOngkirStockiestGlobal(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //get daftar order for stockists
        [Post("/stockists/orders")]
        Task<ProductReportModel> GetStockiestOrders(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //get product order for stockists
        [Post("/stockists/orders/detail")]
        Task<ProductReportDetailModel> GetStockiestDetailOrder(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //set product order resi for stockists
        [Post("/stockists/orders/send")]
        Task<ProductReportDetailModel> SetStockiestOrderResi(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //set product order cancel for stockists
        [Post("/stockists/orders/cancel")]
        Task<ProductReportDetailModel> SetStockiestOrderCancel(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //address
        //Get Address
        [Post("/addresses")]
        Task<UserAddressResponseModel> GetAddresses(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //Create Address
        [Post("/addresses/store")]
        Task<UserAddressResponseModel> CreateAddress(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //Update Address
        [Post("/addresses/update")]
        Task<UserAddressResponseModel> UpdateAddress(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );

        //Delete Address
        [Post("/addresses/destroy")]
        Task<UserAddressResponseModel> DeleteAddress(
            [Body] object data, 
            [Header("Authorization")] string authorization
        );


        //get province for selector
        [Get("/location/provinces")]
        Task<List<LocationSelectorModel>> GetProvince(CancellationToken cancellationToken);

        //get city for selector
        [Get("/location/cities")]
        Task<List<LocationSelectorModel>> GetCities([AliasAs("province_id")] string prov_id, CancellationToken cancellationToken);

        //get subdist for selector
        [Get("/location/subdistricts")]
        Task<List<LocationSelectorModel>> GetSubdistrict([AliasAs("city_id")] string city_id, CancellationToken cancellationToken);

        //get courier
        [Post("/courier/cost")]
        Task<CourierListModel> GetCourier(
            [Body] object data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        //Ship Schedule Search
        [Get("/harbours")]
        Task<List<PortModel>> GetShipPorts(CancellationToken cancellationToken);

        /// <summary>
        /// Posts a typed ShipScheduleSearch body and reads the reply into ShipScheduleModel.
        /// </summary>
        [Post("/pelni/get_schedule")]
        Task<ShipScheduleModel> PelniScheduleSearch(
            [Body] ShipScheduleSearch data, 
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// String-only dictionary body, with the reply read into PelniBookingIssuedModel.
        /// </summary>
        [Post("/pelni/booking_issued")]
        Task<PelniBookingIssuedModel> PelniBookingIssued(
            [Body] Dictionary<string, string> data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Ship report list with an untyped body.
        /// </summary>
        [Post("/pelni/reports")]
        Task<ShipReportModel> GetPelniReport(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Ship report detail, read into ShipReportDetailModel.
        /// </summary>
        [Post("/pelni/reports/detail")]
        Task<ShipReportDetailModel> GetShipReportDetail(
            [Body] object data,
            [Header("Authorization")] string authorization,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Creates a payment from an untyped body, with no cancellation token.
        /// </summary>
        [Post("/payments/create")]
        Task<PaymentCreateModel> CreatePayment([Body] object data, [Header("Authorization")] string authorization);

        /// <summary>
        /// /payments/cancel is also declared as CancelOrderProductUrl, which returns the raw
        /// response. This declaration deserializes the reply into GrassPaymentMethod instead.
        /// </summary>
        [Post("/payments/cancel")]
        Task<GrassPaymentMethod> CancelPayment([Body] object data, [Header("Authorization")] string authorization);

        //Payment by Order Airlines/payments/
        [Post("/airlines/payments")]
        Task<GrassPaymentMethod> GetPaymentForAirline([Body] object data, [Header("Authorization")] string authorization);

        //Payment by Order Airlines/payments/url
        [Post("/airlines/payments/url")]
        Task<PaymentUrisResponse> CreateUriForPayment([Body] object data, [Header("Authorization")] string authorization);

       
    }
}
