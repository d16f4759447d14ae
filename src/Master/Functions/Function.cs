/*
 * Keeps the app's per-device state as flat key-value pairs in MAUI Preferences, with a static
 * Set/Get pair per key. The two password values go to SecureStorage instead, and any copy still
 * found in Preferences is moved across on first read. Static helpers format numbers and dates, cut
 * fixed-position fields out of tee-time ids, split delimited language strings and hash text.
 * Instance methods call the booking web API through one HttpClient and overwrite the shared _URL
 * and _Response fields on every call. Most of them pass the reply through ClearJsonString before
 * parsing it, and their base address comes from GetApi (stored per course) or GetApiFix
 * (environment variable, else a built-in fallback).
 */
using Master.Api;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Master.Functions
{
    class Function
    {
        /// <summary>
        /// One client per Function instance, reused by every instance request so connections are
        /// shared rather than rebuilt per call.
        /// </summary>
        private readonly HttpClient _Client = new HttpClient();
        /// <summary>
        /// Holds the reply of the most recent instance request; each request method replaces it and
        /// reads it back straight away.
        /// </summary>
        private HttpResponseMessage _Response = new HttpResponseMessage();
        /// <summary>
        /// Address of the most recent instance request, rebuilt at the start of every request
        /// method.
        /// </summary>
        private string _URL = "";

        /// <summary>
        /// Returns the constant "P", which GetCompanyName tests to choose between its two display
        /// names.
        /// </summary>
        public static string GetProduction()
        {
            return "P";
        }

        /// <summary>
        /// Reads the same "SecondsGetOTP" key as GetSecondsGetOTP but with default 0, while that
        /// method defaults to 60, so before anything is stored the property gives 0 and the method
        /// gives 60.
        /// </summary>
        public static int SecondsGetOTP 
        { 
            get 
            { 
                return Preferences.Get("SecondsGetOTP", 0);
            } 
            set 
            {  
                Preferences.Set("SecondsGetOTP", value);
            } 
        }

        /// <summary>
        /// An empty string comes back until a value is stored.
        /// </summary>
        public static string PromotionStorage 
        { 
            get { return Preferences.Get("PromotionStorage", ""); }
            set { Preferences.Set("PromotionStorage", value); }
        }

        public static void SetSecondsGetOTP(int value)
        {
            Preferences.Set("SecondsGetOTP", value);
        }

        /// <summary>
        /// The 60 here is also the fallback used by GetSecondsCurrentGetOTP when no current count
        /// exists.
        /// </summary>
        public static int GetSecondsGetOTP()
        {
            return Preferences.Get("SecondsGetOTP", 60);
        }

        public static void SetSecondsCurrentGetOTP(int value)
        {
            Preferences.Set("SecondsCurrentGetOTP", value);
        }

        public static int GetSecondsCurrentGetOTP()
        {
            // The two defaults chain: with neither key stored, this returns GetSecondsGetOTP's
            // default of 60, so a fresh install starts a full countdown rather than zero.
            return Preferences.Get("SecondsCurrentGetOTP", Function.GetSecondsGetOTP());
        }

        public static void SetStatusCountSecondsGetOTP(bool value)
        {
            Preferences.Set("StatusCountSecondsGetOTP", value);
        }

        public static bool GetStatusCountSecondsGetOTP()
        {
            // False until SetStatusCountSecondsGetOTP stores a value.
            return Preferences.Get("StatusCountSecondsGetOTP", false);
        }

        public static void SetMSUrlPayment(string value)
        {
            Preferences.Set("MSUrlPayment", value);
        }

        public static string GetMSUrlPayment()
        {
            return Preferences.Get("MSUrlPayment", "");
        }



        /// <summary>
        /// The device_* values stored by these setters are read back by SetMBMemberAccressCreateLog
        /// into the access-log request; any that were never set go out as empty strings.
        /// </summary>
        public static void SetDeviceName(string value)
        {
            Preferences.Set("device_name", value);
        }

        public static string GetDeviceName()
        {
            return Preferences.Get("device_name", "");
        }

        public static void SetDevicePlatform(string value)
        {
            Preferences.Set("device_platform", value);
        }

        public static string GetDevicePlatform()
        {
            return Preferences.Get("device_platform", "");
        }

        public static void SetDeviceModel(string value)
        {
            Preferences.Set("device_model", value);
        }

        public static string GetDeviceModel()
        {
            return Preferences.Get("device_model", "");
        }

        public static void SetDeviceManufacturer(string value)
        {
            Preferences.Set("device_manufacturer", value);
        }

        public static string GetDeviceManufacturer()
        {
            return Preferences.Get("device_manufacturer", "");
        }

        public static void SetDeviceVersion(string value)
        {
            Preferences.Set("device_version", value);
        }

        public static string GetDeviceVersion()
        {
            return Preferences.Get("device_version", "");
        }


        /// <summary>
        /// App name and version string are kept as plain strings; an empty string comes back until
        /// they are set.
        /// </summary>
        public static void SetAppVersionString(string value)
        {
            Preferences.Set("app_version_string", value);
        }

        public static string GetAppVersionString()
        {
            return Preferences.Get("app_version_string", "");
        }

        public static void SetAppName(string value)
        {
            Preferences.Set("app_name", value);
        }

        public static string GetAppName()
        {
            return Preferences.Get("app_name", "");
        }


        public static void SetQRCodeCountMinute(int value)
        {
            Preferences.Set("QRCodeCountMinute", value);
        }

        public static int GetQRCodeCountMinute()
        {
            // Defaults to 1 when nothing has been stored.
            return Preferences.Get("QRCodeCountMinute", 1);
        }


        /// <summary>
        /// The key combines site and id, so site "A" with id "7" uses "A_ms_contact_7"; each site
        /// and id pair keeps its own value.
        /// </summary>
        public static void SetContact(string site, string id, string value)
        {
            Preferences.Set(string.Format("{0}_ms_contact_{1}", site, id), value);
        }

        public static string GetContact(string site, string id)
        {
            return Preferences.Get(string.Format("{0}_ms_contact_{1}", site, id), "");
        }


        /// <summary>
        /// Only the five listed names are stored; any other name is ignored without error, so a
        /// misspelt field silently stores nothing.
        /// </summary>
        public static void SetDataProfileIndividual(string name, string value)
        {
            if (name == "individual_fname")
                Preferences.Set("individual_fname", value);
            else if (name == "individual_lname")
                Preferences.Set("individual_lname", value);
            else if (name == "individual_birthday")
                Preferences.Set("individual_birthday", value);
            else if (name == "individual_nationality")
                Preferences.Set("individual_nationality", value);
            else if (name == "individual_address")
                Preferences.Set("individual_address", value);
        }

        /// <summary>
        /// Reads whatever key is passed, with no check against the names the setter accepts; it can
        /// therefore also read keys written by SetDataAddressIndividual.
        /// </summary>
        public static string GetDataProfileIndividual(string field)
        {
            return Preferences.Get(field, "");
        }

        /// <summary>
        /// "individual_address" is the same key SetDataProfileIndividual writes, so both methods
        /// update one shared value; other names are ignored.
        /// </summary>
        public static void SetDataAddressIndividual(string name, string value)
        {
            if (name == "individual_address")
                Preferences.Set("individual_address", value);
            else if (name == "individual_province_qid")
                Preferences.Set("individual_province_qid", value);
            else if (name == "individual_district_qid")
                Preferences.Set("individual_district_qid", value);
            else if (name == "individual_districtsub_qid")
                Preferences.Set("individual_districtsub_qid", value);
        }

        /// <summary>
        /// Like GetDataProfileIndividual, the field is used as the raw key and an unknown key gives
        /// an empty string.
        /// </summary>
        public static string GetDataAddressIndividual(string field)
        {
            return Preferences.Get(field, "");
        }





        /// <summary>
        /// The key is per site, e.g. site "A" gives "A_golf_course_type"; ResetMember clears it for
        /// the current course.
        /// </summary>
        public static void SetGolfCourseType(string site, string value)
        {
            Preferences.Set(string.Format("{0}_golf_course_type", site), value);
        }

        public static string GetGolfCourseType(string site)
        {
            return Preferences.Get(string.Format("{0}_golf_course_type", site), "");
        }

        /// <summary>
        /// The current course set here supplies the site part of the key that ResetMember clears.
        /// </summary>
        public static void SetGolfCourseCurrent(string value)
        {
            Preferences.Set("golf_course_current", value);
        }

        public static string GetGolfCourseCurrent()
        {
            return Preferences.Get("golf_course_current", "");
        }

        public static void SetGolfCourseCodeCurrent(string value)
        {
            Preferences.Set("golf_course_code_current", value);
        }

        public static string GetGolfCourseCodeCurrent()
        {
            return Preferences.Get("golf_course_code_current", "");
        }

        public static void SetOpenPage(string value)
        {
            Preferences.Set("open_page", value);
        }

        public static string GetOpenPage()
        {
            return Preferences.Get("open_page", "");
        }

        /// <summary>
        /// Cleared by ClearDataLogOut along with the individual qid, email and OTP status.
        /// </summary>
        public static void SetId(string value)
        {
            Preferences.Set("id", value);
        }

        public static string GetId()
        {
            return Preferences.Get("id", "");
        }

        public static void SetIdOtp(string value)
        {
            Preferences.Set("id_otp", value);
        }

        public static string GetIdOtp()
        {
            return Preferences.Get("id_otp", "");
        }

        public static void SetNameUser(string value)
        {
            Preferences.Set("name_user", value);
        }

        public static string GetNameUser()
        {
            return Preferences.Get("name_user", "");
        }

        public static void SetPhone(string value)
        {
            Preferences.Set("phone", value);
        }

        public static string GetPhone()
        {
            return Preferences.Get("phone", "");
        }

        public static void SetEmail(string value)
        {
            Preferences.Set("email", value);
        }

        public static string GetEmail()
        {
            return Preferences.Get("email", "");
        }

        /// <summary>
        /// The default argument lets a call with no value clear the stored id, as ClearDataLogOut
        /// does by passing "".
        /// </summary>
        public static void SetMSIndividualQid(string value = "")
        {
            Preferences.Set("ms_individual_qid", value);
        }

        public static string GetMSIndividualQid()
        {
            return Preferences.Get("ms_individual_qid", "");
        }

        /// <summary>
        /// Called with no argument it stores false, the same state as never having been set.
        /// </summary>
        public static void SetStatusMSIndividualOTP(bool value = false)
        {
            Preferences.Set("status_ms_individual_otp", value);
        }

        public static bool GetStatusMSIndividualOTP()
        {
            return Preferences.Get("status_ms_individual_otp", false);
        }

        public static void SetMSIndividualQidConfirmOTP(string value = "")
        {
            Preferences.Set("ms_individual_qid_confirm_otp", value);
        }

        public static string GetMSIndividualQidConfirmOTP()
        {
            return Preferences.Get("ms_individual_qid_confirm_otp", "");
        }



        /// <summary>
        /// The three check flags default to false when never stored.
        /// </summary>
        public static void SetCaddyChecked(bool value)
        {
            Preferences.Set("caddy_checked", value);
        }

        public static bool GetCaddyChecked()
        {
            return Preferences.Get("caddy_checked", false);
        }

        public static void SetCartChecked(bool value)
        {
            Preferences.Set("cart_checked", value);
        }

        public static bool GetCartChecked()
        {
            return Preferences.Get("cart_checked", false);
        }

        public static void SetRetntChecked(bool value)
        {
            Preferences.Set("retnt_checked", value);
        }

        public static bool GetRetntChecked()
        {
            return Preferences.Get("retnt_checked", false);
        }

        /// <summary>
        /// Calling with no argument stores an empty payment type.
        /// </summary>
        public static void SetPaymentType(string value = "")
        {
            Preferences.Set("payment_type", value);
        }

        public static string GetPaymentType()
        {
            return Preferences.Get("payment_type", "");
        }

        public static void SetBookingInPage(string value)
        {
            Preferences.Set("booking_in_page", value);
        }

        public static string GetBookingInPage()
        {
            return Preferences.Get("booking_in_page", "");
        }

        /// <summary>
        /// The list is stored as one JSON string under "select_teetime"; GetSelectTeetime turns it
        /// back into objects.
        /// </summary>
        public static void SetSelectTeetime(List<teetime_set> value)
        {
            var res_teetime = JsonConvert.SerializeObject(value);
            Preferences.Set("select_teetime", res_teetime);
        }

        /// <summary>
        /// With nothing stored the input is an empty string, for which Json.NET gives null rather
        /// than an empty list, so callers must handle null.
        /// </summary>
        public static List<teetime_set> GetSelectTeetime()
        {
            return JsonConvert.DeserializeObject<List<teetime_set>>(Preferences.Get("select_teetime", ""));
        }


        /// <summary>
        /// Uses its own key, separate from the tee-time selection, so setting one never overwrites
        /// the other.
        /// </summary>
        public static void SetSelectListBookTime(List<ws_book_time> value)
        {
            var res_teetime = JsonConvert.SerializeObject(value);
            Preferences.Set("List_ws_book_time", res_teetime);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing has been stored yet.
        /// </summary>
        public static List<ws_book_time> GetSelectListBookTime()
        {
            return JsonConvert.DeserializeObject<List<ws_book_time>>(Preferences.Get("List_ws_book_time", ""));
        }

        /// <summary>
        /// Picks the first row whose inclusive window time_begin..time_end contains the time and
        /// whose group id matches; with rows 06:00–09:00 and 09:00–12:00, a time of 09:00 fits both
        /// and the row earlier in the list wins.
        /// </summary>
        public static string GetPriceGolferGroup(List<pc_regular> list, TimeSpan time, string gf_golfer_group_id, string day_type, string price_type)
        {
            var data = list.Where(m => m.time_begin <= time && time <= m.time_end && m.gf_golfer_group_id == gf_golfer_group_id).FirstOrDefault();
            // No row covers the time for this group: there is no price.
            if (data == null)
                return "";
            // Only price_type "promotion" returns a price, taken from the weekday, weekend or
            // holiday column; any other price_type, or a day_type other than "wd", "we" or "hol",
            // falls through to the empty string.
            if (day_type == "wd")
            {
                if (price_type == "promotion")
                    return data.p_online_wd_pc_greenfee_price.ToString();
            }
            else if (day_type == "we")
            {
                if (price_type == "promotion")
                    return data.p_online_we_pc_greenfee_price.ToString();
            }
            else if (day_type == "hol")
            {
                if (price_type == "promotion")
                    return data.p_online_hol_pc_greenfee_price.ToString();
            }

            return "";
        }




        public static void SetRefQid(string value)
        {
            Preferences.Set("ref_qid", value);
        }

        public static string GetRefQid()
        {
            return Preferences.Get("ref_qid", "");
        }

        /// <summary>
        /// The password goes to secure storage under the key "Password", not a Preferences key.
        /// </summary>
        public static void SetRefPassword(string value)
        {
            SetSecureValue("Password", value);
        }

        public static string GetRefPassword()
        {
            return GetSecureValue("Password");
        }

        public static void SetRefPinPassword(string value)
        {
            SetSecureValue("Pin_Password", value);
        }

        public static string GetRefPinPassword()
        {
            return GetSecureValue("Pin_Password");
        }

        /// <summary>
        /// A null or empty value removes the secure entry instead of storing an empty one; the
        /// write is waited for synchronously before returning.
        /// </summary>
        private static void SetSecureValue(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
                SecureStorage.Default.Remove(key);
            else
                SecureStorage.Default.SetAsync(key, value).GetAwaiter().GetResult();
            // Runs on both branches, so after any write or clear no plain copy of the key is left
            // in Preferences.
            Preferences.Remove(key);
        }

        /// <summary>
        /// Secure storage is read first; a null there means no entry, and only then is the older
        /// Preferences copy checked.
        /// </summary>
        private static string GetSecureValue(string key)
        {
            var value = SecureStorage.Default.GetAsync(key).GetAwaiter().GetResult();
            if (value != null)
                return value;

            var stored = Preferences.Get(key, "");
            // A non-empty old copy is moved into secure storage, and SetSecureValue deletes it
            // from Preferences, so the next read is served from secure storage alone.
            if (!string.IsNullOrEmpty(stored))
                SetSecureValue(key, stored);
            // Empty string when neither store has the key.
            return stored;
        }

        public static void SetIP(string value)
        {
            Preferences.Set("IP", value);
        }

        public static string GetIP()
        {
            return Preferences.Get("IP", "");
        }

        /// <summary>
        /// Host of the selected course, kept as a plain string.
        /// </summary>
        public static void SetHost(string ms_golf_course_host)
        {
            Preferences.Set("ms_golf_course_host", ms_golf_course_host);
        }

        public static string GetHost()
        {
            return Preferences.Get("ms_golf_course_host", "");
        }

        /// <summary>
        /// Most instance request paths are appended directly after this value, e.g.
        /// "{0}MBMemberAccess", so the stored address must already end with its separator.
        /// </summary>
        public static void SetApi(string ms_golf_course_api)
        {
            Preferences.Set("ms_golf_course_api", ms_golf_course_api);
        }

        public static string GetApi()
        {
            return Preferences.Get("ms_golf_course_api", "");
        }

        /// <summary>
        /// The environment variable wins when set; otherwise a built-in base address ending in "/"
        /// is used.
        /// </summary>
        public static string GetApiFix()
        {
            return Environment.GetEnvironmentVariable("BOOKING_API_URL") ?? "https://golfbooking.example/app_root/api/";
        }

        public static void SetApiGolfCourse(string value)
        {
            Preferences.Set("ApiGolfCourse", value);
        }

        public static string GetApiGolfCourse()
        {
            return Preferences.Get("ApiGolfCourse", "");
        }

        public static void SetStatusPin(string value)
        {
            Preferences.Set("StatusPin", value);
        }

        public static string GetStatusPin()
        {
            return Preferences.Get("StatusPin", "");
        }


        public static void SetLogoCompanyCourseImage(string value)
        {
            Preferences.Set("LogoCompanyCourseImage", value);
        }

        public static string GetLogoCompanyCourseImage()
        {
            return Preferences.Get("LogoCompanyCourseImage", "");
        }

        public static void SetLogoCancelImage(string value)
        {
            Preferences.Set("logo_cancel", value);
        }

        public static string GetLogoCancelImage()
        {
            return Preferences.Get("logo_cancel", "");
        }


        public static void SetPromotionUpdate(string value)
        {
            Preferences.Set("PromotionUpdate", value);
        }

        public static string GetPromotionUpdate()
        {
            return Preferences.Get("PromotionUpdate", "");
        }

        public static void SetCompanyID(string value)
        {
            Preferences.Set("CompanyID", value);
        }

        public static string GetCompanyID()
        {
            return Preferences.Get("CompanyID", "");
        }

        /// <summary>
        /// Because GetProduction always returns "P", the first name is the one returned; the "(D) "
        /// prefixed name appears only if that constant changes.
        /// </summary>
        public static string GetCompanyName()
        {
            if (GetProduction() == "P")
            {
                return "Sample Valley Golf Club";
            }
            else
            {
                return "(D) Sample Valley Golf Club";
            }
        }

        public static void SetPromotionQid(string value)
        {
            Preferences.Set("PromotionQid", value);
        }

        public static string GetPromotionQid()
        {
            return Preferences.Get("PromotionQid", "");
        }

        public static void SetRecommendBookingMembers(string value)
        {
            Preferences.Set("RecommendBookingMembers", value);
        }

        public static string GetRecommendBookingMembers()
        {
            return Preferences.Get("RecommendBookingMembers", "");
        }

        public static void SetQidTeetime(string value)
        {
            Preferences.Set("qid_teetime", value);
        }

        public static string GetQidTeetime()
        {
            return Preferences.Get("qid_teetime", "");
        }

        public static void SetVoucher(string value)
        {
            Preferences.Set("voucher", value);
        }

        public static string GetVoucher()
        {
            return Preferences.Get("voucher", "");
        }

        public static void SetDateVoucher(string value)
        {
            Preferences.Set("date_voucher", value);
        }

        public static string GetDateVoucher()
        {
            return Preferences.Get("date_voucher", "");
        }

        public static void SetStatusVoucher(string value)
        {
            Preferences.Set("status_voucher", value);
        }

        public static string GetStatusVoucher()
        {
            return Preferences.Get("status_voucher", "");
        }

        public static void SetStatusDtlVoucher(string value)
        {
            Preferences.Set("status_dtl_voucher", value);
        }

        public static string GetStatusDtlVoucher()
        {
            return Preferences.Get("status_dtl_voucher", "");
        }


        public static void SetPayDateVoucher(string value)
        {
            Preferences.Set("paydate_voucher", value);
        }

        public static string GetPayDateVoucher()
        {
            return Preferences.Get("paydate_voucher", "");
        }

        public static void SetTransactionDateVoucher(string value)
        {
            Preferences.Set("transaction_voucher", value);
        }

        public static string GetTransactionDateVoucher()
        {
            return Preferences.Get("transaction_voucher", "");
        }

        /// <summary>
        /// The old and new tee-time values are kept under separate keys so both are available while
        /// a booking is moved.
        /// </summary>
        public static void SetOldTeetime(string value)
        {
            Preferences.Set("old_teetime", value);
        }

        public static string GetOldTeetime()
        {
            return Preferences.Get("old_teetime", "");
        }

        public static void SetNewTeetime(string value)
        {
            Preferences.Set("new_teetime", value);
        }

        public static string GetNewTeetime()
        {
            return Preferences.Get("new_teetime", "");
        }

        public static void SetStatusCofirmDialogMove(string value)
        {
            Preferences.Set("status_confirm_dialog_move", value);
        }

        public static string GetStatusCofirmDialogMove()
        {
            return Preferences.Get("status_confirm_dialog_move", "");
        }

        /// <summary>
        /// The move date bounds are stored as plain strings with no parsing or range check here.
        /// </summary>
        public static void SetMinimumDateMove(string value)
        {
            Preferences.Set("MinimumDateMove", value);
        }

        public static string GetMinimumDateMove()
        {
            return Preferences.Get("MinimumDateMove", "");
        }

        public static void SetMaximumDateMove(string value)
        {
            Preferences.Set("MaximumDateMove", value);
        }

        public static string GetMaximumDateMove()
        {
            return Preferences.Get("MaximumDateMove", "");
        }

        /// <summary>
        /// Invalid base64 throws FormatException here. Each load of the image gets a new stream over
        /// the decoded bytes.
        /// </summary>
        public static ImageSource Base64ToTimageSource(string Image)
        {
            // Decoding happens once, at this call, so bad input fails here and not when the image
            // is drawn.
            var img = Convert.FromBase64String(Image);
            return ImageSource.FromStream(() => new MemoryStream(img));
        }


        /// <summary>
        /// Unwraps a reply that arrives as a quoted, escaped JSON string. Runs of seven backslashes
        /// followed by a quote or apostrophe are dropped whole, every remaining backslash is
        /// removed, and the outer characters are cut off, so the body "{\"error\":\"\"}" in outer
        /// quotes becomes {"error":""}.
        /// </summary>
        public static string ClearJsonString(string json)
        {
            json = json.Replace("\\\\\\\\\\\\\\\"", string.Empty);
            json = json.Replace("\\\\\\\\\\\\\\'", string.Empty);
            // This removes every backslash, including any inside payload values, so no backslash
            // survives to the parser.
            json = json.Replace("\\", string.Empty).Trim();

            // Assumes at least two characters; an empty body makes Substring throw, which the
            // calling methods either catch or pass on.
            return json.Substring(1, json.Length - 2);
        }

        /// <summary>
        /// Uses a thousands separator and two decimals in the current culture, so 1234.5 gives
        /// "1,234.50" under en-US.
        /// </summary>
        public static string NumberFormat(double number)
        {
            return number.ToString("#,##0.00");
        }

        public static string NumberFormat(decimal number)
        {
            return number.ToString("#,##0.00");
        }

        public static string NumberFormat(string number)
        {
            var num = Convert.ToDouble(number);
            return num.ToString("#,##0.00");
        }

        /// <summary>
        /// Turns null into an empty string; every other value, including "", is returned as is.
        /// </summary>
        public static string ClearNull(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return "";
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// DayOfWeek names are culture-independent, so the switch matches on any device; the
        /// default branch is not reached for valid DayOfWeek values.
        /// </summary>
        public static string DateToDayString(DateTime date)
        {
            switch (date.DayOfWeek.ToString())
            {
                case "Monday":
                    return "mon";
                case "Tuesday":
                    return "tue";
                case "Wednesday":
                    return "wed";
                case "Thursday":
                    return "thu";
                case "Friday":
                    return "fri";
                case "Saturday":
                    return "sat";
                case "Sunday":
                    return "sun";
                default:
                    return "";
            }
        }



        /// <summary>
        /// The tee-time qid carries its date at fixed places: year in characters 6–9, month in
        /// 10–11 and day in 12–13, so characters reading YYYYMMDD come out as "DD/MM/YYYY". A qid
        /// shorter than 14 characters makes Substring throw and gives "".
        /// </summary>
        public static string QidTeetimeToDate(string qid)
        {
            try
            {
                return qid.Substring(12, 2) + "/" + qid.Substring(10, 2) + "/" + qid.Substring(6, 4);
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Hour sits at characters 14–15 and minute at 16–17, giving "hh:mm"; a qid shorter than 18
        /// characters gives "".
        /// </summary>
        public static string QidTeetimeToTime(string qid)
        {
            try
            {
                return qid.Substring(14, 2) + ":" + qid.Substring(16, 2);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The course is the single character at index 5; a qid of five characters or fewer gives
        /// "".
        /// </summary>
        public static string QidTeetimeToCourse(string qid)
        {
            try
            {
                return qid.Substring(5, 1);
            }
            catch
            {
                return "";
            }
        }



        /// <summary>
        /// Null and DateTime.MinValue both give "". The en-US culture fixes the "/" separator and
        /// the Gregorian calendar whatever the device settings are.
        /// </summary>
        public static string DateToStr(DateTime? dt = null)
        {
            try
            {
                DateTime val = dt ?? DateTime.MinValue;
                if (val == DateTime.MinValue) return "";
                return val.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Same null and MinValue handling as DateToStr, giving a 24-hour "HH:mm".
        /// </summary>
        public static string DateTimeToTime(DateTime? dt = null)
        {
            try
            {
                DateTime val = dt ?? DateTime.MinValue;
                if (val == DateTime.MinValue) return "";
                return val.ToString("HH:mm", new CultureInfo("en-US"));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The input must match "dd/MM/yyyy HH:mm" exactly; any other shape throws inside the try
        /// and gives "".
        /// </summary>
        public static string DatetimeToDate(string datetime)
        {
            try
            {
                DateTime val = DateTime.ParseExact(datetime, "dd/MM/yyyy HH:mm", new CultureInfo("en-US"));
                if (val == DateTime.MinValue) return "";

                return val.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Takes the same input format as DatetimeToDate and keeps only the time part.
        /// </summary>
        public static string StringDatetimeToTime(string datetime)
        {
            try
            {
                DateTime val = DateTime.ParseExact(datetime, "dd/MM/yyyy HH:mm", new CultureInfo("en-US"));
                if (val == DateTime.MinValue) return "";

                return val.ToString("HH:mm", new CultureInfo("en-US"));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Unlike its neighbours it has no try, so input in the wrong format throws FormatException
        /// to the caller.
        /// </summary>
        public static DateTime DatetimeToDatetime(string datetime)
        {
            return DateTime.ParseExact(datetime, "dd/MM/yyyy HH:mm", new CultureInfo("en-US"));
        }

        /// <summary>
        /// Bad input gives DateTime.MinValue, which DateToStr turns back into "", so the two
        /// methods round-trip an invalid date to an empty string.
        /// </summary>
        public static DateTime DateToDate(string date)
        {
            try
            {
                return DateTime.ParseExact(date, "dd/MM/yyyy", new CultureInfo("en-US"));
            }
            catch { }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Null or empty input gives "". Otherwise the result is 32 lowercase hex digits.
        /// </summary>
        public static string CreateMD5(string input)
        {
            try
            {
                if (string.IsNullOrEmpty(input)) return "";

                using (MD5 md5 = MD5.Create())
                {
                    // ASCII encoding turns every non-ASCII character into '?', so inputs that
                    // differ only in such characters hash the same.
                    byte[] inputBytes = Encoding.ASCII.GetBytes(input);
                    byte[] hashBytes = md5.ComputeHash(inputBytes);

                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < hashBytes.Length; i++)
                    {
                        sb.Append(hashBytes[i].ToString("X2"));
                    }
                    return sb.ToString().ToLower();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Clears only the individual qid, id, email and OTP status; phone, name, passwords and
        /// other stored values are kept.
        /// </summary>
        public static void ClearDataLogOut()
        {
            SetMSIndividualQid("");
            SetId("");
            SetEmail("");
            SetStatusMSIndividualOTP(false);
        }

        /// <summary>
        /// The key is built from the current course, so with no current course set it clears
        /// "_golf_course_type".
        /// </summary>
        public static void ResetMember()
        {
            Function.SetGolfCourseType(GetGolfCourseCurrent(), "");
        }

        /// <summary>
        /// Uses the same fixed positions as QidTeetimeToTime and QidTeetimeToCourse, giving
        /// "hh:mm(c)", but without their try, so a string shorter than 18 characters throws.
        /// </summary>
        public static string ConverntToTimeCourse(string item)
        {
            return item.Substring(14, 2) + ":" + item.Substring(16, 2) + "(" + item.Substring(5, 1) + ")";
        }
        /// <summary>
        /// Joins the second and third '_'-separated parts, so "a_0730_B_x" gives "0730B"; fewer
        /// than three parts throws IndexOutOfRangeException.
        /// </summary>
        public static string GetTimeCourseBookTimeInPK(string book_time_pk)
        {
            return book_time_pk.Split('_')[1] + book_time_pk.Split('_')[2];
        }

        /// <summary>
        /// Gives the cleaned reply on success, and "" on a non-success status or on any exception.
        /// </summary>
        public async Task<string> GetIPForField()
        {
            try
            {
                _URL = string.Format((Function.GetApiFix()) + "/{0}", "ip");
                _Response = _Client.GetAsync(_URL).Result;

                if (_Response.IsSuccessStatusCode)
                {
                    return ClearJsonString(await _Response.Content.ReadAsStringAsync());
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Combines the given ids and IP with the stored device fields into one access-log record.
        /// </summary>
        public async Task<bool> SetMBMemberAccressCreateLog(string ms_individual_qid, string mb_member_otp_qid, string member_qid, string member_id, string ip)
        {
            try
            {
                _URL = string.Format("{0}MBMemberAccess", Function.GetApi());
                var data = new mb_member_access_post()
                {
                    ms_individual_qid = ms_individual_qid,
                    mb_member_otp_qid = mb_member_otp_qid,
                    mb_member_qid = member_qid,
                    member_id = member_id,
                    ip = ip,
                    device_name = GetDeviceName(),
                    platform = GetDevicePlatform(),
                    model = GetDeviceModel(),
                    manufacturer = GetDeviceManufacturer(),
                    version = GetDeviceVersion()
                };
                var json = JsonConvert.SerializeObject(data);
                StringContent stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                _Response = _Client.PostAsync(_URL, stringContent).Result;
                // True only when the status is a success and the parsed reply has an empty error;
                // a null result or a parse failure throws and is caught below as false.
                if (_Response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<mb_member_access_post_rt>(ClearJsonString(await _Response.Content.ReadAsStringAsync()));

                    if (string.IsNullOrEmpty(result.error))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// This is async void: callers cannot await it, so a failed request is caught here and the
        /// log is not sent.
        /// </summary>
        public async void SetMBMemberAccressPinLog(string ms_individual_qid)
        {
            try
            {
                // The qid goes in the query string and the reply body is read but not used; only
                // the request itself matters.
                _URL = string.Format("{0}MSIndividualLoginPinHis?ms_individual_qid={1}", Function.GetApiFix(), ms_individual_qid);
                _Response = _Client.GetAsync(_URL).Result;
                if (_Response.IsSuccessStatusCode)
                {
                    await _Response.Content.ReadAsStringAsync();
                }
            }
            catch
            {
            }
        }

        public static string GetLgId(string lg, string id, int index)
        {
            try
            {
                foreach (var item in lg.Split(new string[] { "@@" }, StringSplitOptions.None))
                {
                    var dt = item.Split(new string[] { "::" }, StringSplitOptions.None);
                    if (dt[0] == id)
                    {
                        return dt[1].Split(new string[] { "-#-" }, StringSplitOptions.None)[index];
                    }
                }
            }
            catch { }

            // When no entry matches, or the index or the "::" part is missing, the id itself comes
            // back as the text.
            return id;
        }


        /// <summary>
        /// Splits on "-#-" and takes the given slot, so "one-#-two" with index 1 gives "two". An
        /// out-of-range index returns the whole text, and null or empty text gives "".
        /// </summary>
        public static string GetLgFormString(string text, int index)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                    return text.Split(new string[] { "-#-" }, StringSplitOptions.None)[index];
            }
            catch
            {
                return text;
            }
            return "";
        }

        /// <summary>
        /// Pads only a single character, so "7" becomes "07"; longer and empty strings are
        /// unchanged, and null throws.
        /// </summary>
        public static string StringFormatZeroNumber(string number)
        {
            if (number.Length == 1)
                return "0" + number;
            return number;
        }

        /// <summary>
        /// The body is parsed as a bare number without ClearJsonString, so a quoted reply fails to
        /// parse. A non-success status gives 5, and network or parse errors go to the caller since
        /// there is no try.
        /// </summary>
        public async Task<short> MSResetQRCode()
        {
            _URL = string.Format("{0}MSResetQRCode", Function.GetApi());
            _Response = _Client.GetAsync(_URL).Result;
            if (_Response.IsSuccessStatusCode)
            {
                return short.Parse(await _Response.Content.ReadAsStringAsync());
            }
            return 5;
        }

        /// <summary>
        /// Any dialer failure, such as no phone support, is swallowed and nothing happens.
        /// </summary>
        public static void OpenPlacePhoneCall(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch
            {
            }
        }

        public static bool IsValidEmail(string email)
        {

            var trimmedEmail = email.Trim();

            if (!string.IsNullOrEmpty(trimmedEmail))
            {
                var hasWhiteSpaces = trimmedEmail.Contains(" ");
                var lastIndexOfAroba = trimmedEmail.LastIndexOf('@');

                if (lastIndexOfAroba > 0 && !hasWhiteSpaces)
                {
                    var splittedEmailAfterAroba = trimmedEmail.Substring(lastIndexOfAroba + 1);

                    var lastIndexOfDot = splittedEmailAfterAroba.LastIndexOf('.');

                    if (lastIndexOfDot > 0
                        && splittedEmailAfterAroba.Substring(lastIndexOfDot).Length > 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This is async void, so callers cannot await it; a malformed url throws
        /// UriFormatException and is swallowed like any browser failure.
        /// </summary>
        public async void OpenUrl(string url)
        {
            try
            {
                Uri uri = new Uri(url);

                var options = new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.External,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = Colors.Violet,
                    PreferredControlColor = Colors.SandyBrown
                };

                await Browser.Default.OpenAsync(uri, options);

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Errors are swallowed, including on devices without email support, so callers cannot tell
        /// whether the composer opened.
        /// </summary>
        public static async Task OpenSendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
            }
            catch (Exception ex)
            {
                // Some other exception occurred
            }

        }

        /// <summary>
        /// Has no try: network errors go to the caller. A non-success status gives "".
        /// </summary>
        public async Task<string> Get_recommend_booking_members()
        {
            _URL = string.Format(Function.GetApi() + "MSMessage/recommend_booking_members");
            _Response = _Client.GetAsync(_URL).Result;
            if (_Response.IsSuccessStatusCode)
            {
                return ClearJsonString(await _Response.Content.ReadAsStringAsync());
            }
            return "";
        }


        /// <summary>
        /// The body is parsed whatever the status code. The error text from the reply is returned,
        /// and null means the request or parsing failed.
        /// </summary>
        public async Task<string> CheckBookingEnable()
        {
            try
            {
                _URL = string.Format(Function.GetApi() + "IndividualBookingEnable");
                _Response = _Client.GetAsync(_URL).Result;
                var json = JsonConvert.DeserializeObject<ms_rt>(ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                return json.error;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Posts with no body, with the qid in the query string. The parsed reply is returned only
        /// when its error is empty; an error reply or any failure gives null.
        /// </summary>
        public async Task<ms_rt> DeleteAccountMember(string ms_individual_qid)
        {
            try
            {
                _URL = string.Format(Function.GetApiFix() + "MSIndividualRemoveAndDel?ms_individual_qid={0}", ms_individual_qid);
                _Response = _Client.PostAsync(_URL, null).Result;
                var json = JsonConvert.DeserializeObject<ms_rt>(ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                if (string.IsNullOrEmpty(json.error))
                {
                    return json;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        ///  return 
        ///  1 เชื่อมต่อ
        ///  2 ไม่เชื่อต่อ
        /// </summary>
        /// <returns></returns>
        public async Task<string> CheckConnectFix()
        {
            try
            {
                _URL = string.Format(Function.GetApiFix() + "CheckConnect");
                // Not back on the caller's thread: a caller that still waits on .Result does not lock up.
                _Response = await _Client.GetAsync(_URL).ConfigureAwait(false);

                // The cleaned reply is returned whatever the status code; only an exception maps
                // to "2".
                return ClearJsonString(await _Response.Content.ReadAsStringAsync());
            }
            catch
            {
                return "2";
            }
        }

        /// <summary>
        /// Checks the per-course API instead of the fixed one; on an exception it returns "", not
        /// CheckConnectFix's "2".
        /// </summary>
        public async Task<string> CheckConnect()
        {
            try
            {
                _URL = string.Format(Function.GetApi() + "CheckConnect");
                _Response = _Client.GetAsync(_URL).Result;

                return ClearJsonString(await _Response.Content.ReadAsStringAsync());
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Takes one '_'-separated part by index; an index beyond the parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetStrSplitUnS(string str, short index)
        {
            return str.Split('_')[index];
        }


        /// <summary>
        /// The status letter is matched case-sensitively to a hex colour. M and S share one colour,
        /// O and W another, C, R and A a third, and T a fourth; any other letter gives "".
        /// </summary>
        public static string GetColorPaymentStatus(string status)
        {
            switch (status)
            {
                case "M":
                    return "#009e60";
                case "S":
                    return "#009e60";
                case "O":
                    return "#ffa500";
                case "W":
                    return "#ffa500";
                case "C":
                    return "#ff0000";
                case "R":
                    return "#ff0000";
                case "A":
                    return "#ff0000";
                case "T":
                    return "#808080";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The attribute tells nullable analysis that obj is non-null wherever this returns true,
        /// so callers need no further null checks.
        /// </summary>
        public static bool IsNotNull([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object obj) => obj is not null;
    }
}
