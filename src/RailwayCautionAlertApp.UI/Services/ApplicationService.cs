/*
 * Loads lookup data for the UI and caches it in static fields of StaticValueService: parameter
 * types, roles, the menu tree and the current person record. BindAuthParamsAsync fetches roles and
 * the menu in one request, then the user's person record, then works out the permitted menu codes
 * and marks matching menu nodes as checked. The static role properties all go through
 * GetUserRoles, which matches role ids from the signed-in user's OtherInfo JSON against the cached
 * RoleList. GetParamAsync maps the entity type to an API path and sends a condition filtered by
 * param type id and active flag. The remaining helpers build join descriptions and fixed drop-down
 * lists, and OnLogOut empties RoleList so the next bind reloads.
 */
using SnkNetBlazor.Grid;
using SnkNetBlazor.Models;
using SnkNetBlazor.Services;
using SnkNetShared.Models;
using SnkNetShared.Services;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using RailwayCautionAlertApp.Shared.DbModels;
using static System.Net.Mime.MediaTypeNames;

namespace RailwayCautionAlertApp.UI.Services
{
    public class ApplicationService:IApplicationService
    {
        HttpService httpService;

        public ApplicationService(HttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<bool> BindParamTypesAsync()
        {
            // A non-empty list counts as already loaded, so an empty result from the server leads
            // to a new request on every call.
            if (StaticValueService.ParamTypeList != null && StaticValueService.ParamTypeList.Count > 0)
                return true;


            // The whole list is fetched at once with a page size of 10000, and the response's
            // Result replaces the cached list.
            StaticValueService.ParamTypeList = (await httpService.PostAsync<List<ParamType>>("api/paramtype/openlist", new BindDataParam { Condition = "", PageSize = 10000, PageNumber = 1 }, true)).Result;
            return true;
        }
        public async Task<bool> BindAuthParamsAsync(bool isforce = false)
        {
            // Unauthenticated callers get true without any data being loaded.
            if (!AuthService.IsAuth)
            {
                return true;
            }
            // A non-empty RoleList is the only check for whether all of the auth data below is
            // already loaded; OnLogOut empties it to force a reload.
            if (StaticValueService.RoleList != null && StaticValueService.RoleList.Count > 0)
            {
                return true;
            }

            var basicParam = await httpService
                .PostAsync<List<ViewBasicParam>>("api/basicparam/list", new BindDataParam { Condition = "TypeCode in ('ROLE', 'MENU')", PageSize = 10000, PageNumber = 1 });

            SetAdditionalInfo.SetAdditionalData(basicParam.Result);

            StaticValueService.RoleList = basicParam.Result.Where(x => x.TypeCode == "ROLE").ToList();
            // The response must contain a MENU row whose PrimaryInfo is a JSON object with a
            // "Menu" property holding the menu tree.
            var lst = basicParam.Result.Where(x => x.TypeCode == "MENU").FirstOrDefault().PrimaryInfo;
            var menu = JsonSerializer.Deserialize<JsonObject>(lst);

            // The tree is deserialized twice so AllMenuList and UserMenuList are separate objects,
            // and only UserMenuList has check states set below.
            StaticValueService.AllMenuList = JsonSerializer.Deserialize<TreeNode>(menu["Menu"]);
            StaticValueService.UserMenuList = JsonSerializer.Deserialize<TreeNode>(menu["Menu"]);
            ////Fetch UserInfo;

            var persons = await httpService.PostAsync<List<ViewPersonParam>>("api/personparam/list", new BindDataParam { Condition = $"UserId = {AuthService.UserInfo.Id}", PageSize = 1, PageNumber = 1 });
            var userInfoDetails = persons.Result.FirstOrDefault();
            // If the user has no person record, a blank one is stored so UserInfo is never null;
            // its Id then decides where the menu codes come from below.
            if (userInfoDetails == null)
            {
                userInfoDetails = new ViewPersonParam();
            }

            StaticValueService.UserInfo = userInfoDetails;
            SetAdditionalInfo.SetAdditionalData(StaticValueService.UserInfo);

            List<string> validMenuList = new List<string>();
            // A stored person record supplies its own MenuList from AdditionalData. Otherwise the
            // MenuList arrays of all the user's roles are joined together, and a code shared by
            // two roles appears twice, which does not change the Contains checks later.
            if (StaticValueService.UserInfo.Id > 0)
            {
                validMenuList = JsonSerializer.Deserialize<List<string>>(StaticValueService.UserInfo.AdditionalData["MenuList"]);
            }
            else
            {

                validMenuList = GetUserRoles().Select(x => JsonSerializer.Deserialize<JsonObject>(x.PrimaryInfo))
                    .Select(x => JsonSerializer.Deserialize<List<string>>(x["MenuList"]))
                    .SelectMany(x => x).ToList();



            }
            StaticValueService.ValidMenuList = validMenuList ?? new List<string>();

            // This has to run after ValidMenuList is set, because the walk reads it.
            SetMenuCheckState(StaticValueService.UserMenuList);

            return true;
        }

        /// <summary>
        /// Walks the tree depth first and checks every descendant whose Code is in ValidMenuList.
        /// It never unchecks a node, and it does not test the node passed in, only its children.
        /// </summary>
        private void SetMenuCheckState(TreeNode menu)
        {
            menu.Children.ForEach(x =>
            {
                if (StaticValueService.ValidMenuList.Contains(x.Code))
                {
                    x.CheckState = SnkNetShared.Enumerators.CheckBoxState.Checked;
                }

                if (x.Children.Count > 0)
                {
                    SetMenuCheckState(x);
                }
            });
        }

        /// <summary>
        /// Uses the RoleIds array from the user's OtherInfo JSON when it is present, or else the
        /// single RoleId. For example, {"RoleIds":[3,7]} selects the cached roles with Id 3 or 7.
        /// Any exception, such as bad JSON or a missing RoleList, returns an empty list, so every
        /// role property is then false.
        /// </summary>
        public static List<ViewBasicParam> GetUserRoles()
        {

            try
            {
                var roles = StaticValueService.RoleList;
                var personInfo = JsonSerializer.Deserialize<JsonObject>(AuthService.UserInfo.OtherInfo);
                var roleids = new List<int>();

                if (personInfo["RoleIds"] != null)
                {
                    roleids = JsonSerializer.Deserialize<List<int>>(personInfo["RoleIds"]);
                }
                else
                {
                    roleids = new List<int> { JsonSerializer.Deserialize<int>(personInfo["RoleId"]) };
                }

                return roles.Where(x => roleids.Contains(x.Id)).ToList() ?? new List<ViewBasicParam>();
            }
            catch
            {
                return new List<ViewBasicParam>();
            }

        }

        //Common methods
        public static bool IsAdmin
        {
            // True when the user has a role with code SA or AD.
            get
            {
                var roles = GetUserRoles();
                if (roles.Any(x => x.Code == "SA") == false)
                {
                    return roles.Any(x => x.Code == "AD");
                }
                return true;
            }
        }
        /// <summary>
        /// Each property calls GetUserRoles again, so the user's JSON is parsed on every access.
        /// </summary>
        public static bool IsCreditRepresentative => GetUserRoles().Any(x => x.Code == "CR");
        public static bool IsLegal => GetUserRoles().Any(x => x.Code == "LGL");
        public static bool IsFM => GetUserRoles().Any(x => x.Code == "FM");
        public static bool IsCF => GetUserRoles().Any(x => x.Code == "CF");
        public static bool IsCEO => GetUserRoles().Any(x => x.Code == "CEO");
        public static bool IsApiUser => GetUserRoles().Any(x => x.Code == "APIU");

        /// <summary>
        /// For example, "logo.png" becomes "/_content/RailwayCautionAlertApp.UI/images/logo.png".
        /// </summary>
        public static string ImageFrom(string filename)
        {
            return $"/_content/RailwayCautionAlertApp.UI/images/{filename}";
        }

        /// <summary>
        /// Passes the type code and condition to GetParamAsync, which uses its default "Name asc"
        /// order.
        /// </summary>
        public async Task<List<T>> GetListAsync<T>(string typeCode, string condition = "", bool needFullData = false)
        where T : class
        {
            return await GetParamAsync<T>(typeCode, condition);
        }



        public async Task<List<ValueText>> GetValueTextAsync<T>(string paramTypeCode, string condition = "", bool needFullData = false, string orderBy = "Name asc")
        where T : class
        {
            // Stored as dynamic so Id and Name are resolved at run time, and a T without both
            // members fails with a runtime binder error.
            IEnumerable<dynamic> data = await GetParamAsync<T>(paramTypeCode, condition, orderBy);
            if (data == null)
            {
                return new List<ValueText>();
            }
            if (!needFullData)
            {
                return data.Select(x => new ValueText { Value = x.Id, Text = x.Name }).ToList();
            }
            else
            {
                // With full data, each entry also carries the whole record in Data.
                SetAdditionalInfo.SetAdditionalData(data);
                return data.Select(x => new ValueText { Value = x.Id, Text = x.Name, Data = x }).ToList();
            }
        }



        public async Task<List<T>> GetParamAsync<T>(string typeCode, string condition = "", string order = "Name asc")
          where T : class
        {
            // Turns the type code into a numeric param type id through StaticValueService, then
            // calls the id overload.
            return await GetParamAsync<T>(StaticValueService.GetParamTypeId(typeCode), condition: condition, order);
        }
        public async Task<List<T>> GetParamAsync<T>(int paramTypeId, string condition = "", string order = "Name asc")
         where T : class
        {
            string url = "";
            // Chooses the API path from T's simple name. A type outside these cases leaves url
            // empty, which gives the request path "api//list".
            switch (typeof(T).Name)
            {
                case nameof(BasicParam):
                case nameof(ViewBasicParam):
                    url = "basicparam";
                    break;
                case nameof(SetupParam):
                case nameof(ViewSetupParam):
                    url = "setupparam";
                    break;
                case nameof(PersonParam):
                case nameof(ViewPersonParam):
                    url = "personparam";
                    break;
                case nameof(ItemParam):
                case nameof(ViewItemParam):
                    url = "itemparam";
                    break;
            }

            // Only a non-blank condition is added after " and ". For example, paramTypeId 5 and
            // "Code = 'X'" give "ParamTypeId = 5 and Code = 'X' and IsActive = 1", while a blank
            // condition gives "ParamTypeId = 5 and IsActive = 1".
            condition = condition.Trim().Length > 0 ? $" and {condition}" : "";
            var data =  (
                    await httpService
                    .PostAsync<List<T>>($"api/{url}/list", new BindDataParam { Condition = $"ParamTypeId = {paramTypeId}{condition} and IsActive = 1", PageSize = 10000, PageNumber = 1, Order = order })
                 )?.Result;
            // A null response or Result becomes an empty list, so callers never receive null.
            if(data == null)
            {
                data = new List<T>();
            }
            return data;
        }


        /// <summary>
        /// vt is the alias of the main table. The city is found through the CityId in vt.RefIdInfo,
        /// and the state through the city's StateId, so the state join must come after the ct join
        /// it uses. -&gt;&gt; is MySQL JSON extraction that returns unquoted text.
        /// </summary>
        public List<JoinInfoParam> GetCityStateJoin()
        {
            var cityJoin = new JoinInfoParam { TableName = "setup_param ct", JoinCondition = "ct.Id = vt.RefIdInfo ->> '$.CityId'", RefInfoColumns = new() { { "CityName", "ct.Name" }, { "PinCode", "ct.PrimaryInfo -> '$.PinCode'" } } };
            var stateJoin = new JoinInfoParam { TableName = "setup_param s", JoinCondition = "s.Id = ct.RefIdInfo ->> '$.StateId'", RefInfoColumns = new() { { "StateId", "s.Id" }, { "CountryId", "s.RefIdInfo ->> '$.CountryId'" }, { "StateName", "s.Name" } } };
            return new List<JoinInfoParam> { cityJoin, stateJoin };
        }
        public List<JoinInfoParam> GetCityStateCountryJoin()
        {
            // Same chain as GetCityStateJoin with a country join added through the state's StateId
            // and CountryId values; the StateId and CountryId output columns sit on the country
            // entry.
            var cityJoin = new JoinInfoParam { TableName = "setup_param ct", JoinCondition = "ct.Id = vt.RefIdInfo ->> '$.CityId'", RefInfoColumns = new() { { "CityName", "ct.Name" } } };
            var stateJoin = new JoinInfoParam { TableName = "setup_param s", JoinCondition = "s.Id = ct.RefIdInfo ->> '$.StateId'", RefInfoColumns = new() { { "StateName", "s.Name" } } };
            var countryJoin = new JoinInfoParam { TableName = "setup_param c", JoinCondition = "c.Id = s.RefIdInfo ->> '$.CountryId'", RefInfoColumns = new() { { "StateId", "s.Id" }, { "CountryId", "s.RefIdInfo ->> '$.CountryId'" }, { "CountryName", "c.Name" } } };
            return new List<JoinInfoParam> { cityJoin, stateJoin, countryJoin };
        }
        public List<JoinInfoParam> GetLogUserJoin()
        {
             // Left joins keep the row when the adding or modifying user has no person record, and
             // the name then defaults to 'Admin'.
             var auserjoin = new JoinInfoParam { TableName = "person_param au", JoinCondition = "au.UserId =  vt.LogInfo ->> '$.AddedById'", RefInfoColumns = new() { { "AddedByName", "ifnull(au.Name, 'Admin')" } }, JoinType = "left join" };
            var muserjoin = new JoinInfoParam { TableName = "person_param mu", JoinCondition = "mu.UserId =  vt.LogInfo ->> '$.ModifiedById'", RefInfoColumns = new() { { "ModifiedByName", "ifnull(mu.Name, 'Admin')" } }, JoinType = "left join" };
            return new List<JoinInfoParam> { auserjoin, muserjoin };
        }



        /// <summary>
        /// Builds 48 half-hour entries. The date is fixed at 2000-01-01 so only the time of day
        /// matters; for example, i=13 and j=1 give the text "01:30 PM".
        /// </summary>
        public List<ValueText> GetHoursMinutesValueText()
        {
            List<ValueText> lst = new List<ValueText>();
            for (int i = 0; i <= 23; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    var dt = new DateTime(2000, 1, 1, i, j == 1 ? 30 : 0, 0);
                    lst.Add(new ValueText { Value = dt, Text = dt.ToString("hh:mm tt") });
                }
            }

            return lst;
        }

        public List<ValueText> GetHoursValueText()
        {
            List<ValueText> lst = new List<ValueText>();
            for (int i = 0; i <= 23; i++)
            {
               
                lst.Add(new ValueText { Value = i, Text = HoursToText(i) });
                
            }

            return lst;
        }

        /// <summary>
        /// Turns a 24-hour value into a two-digit 12-hour label: 0 gives "12 AM", 12 gives "12 PM"
        /// and 15 gives "03 PM".
        /// </summary>
        private string HoursToText(int i)
        {
            if (i < 12)
            {
                return (i == 0 ? 12 : i).ToString("00") + " AM";
            }
            else if (i == 12)
            {
                return i.ToString("00") + " PM";
            }
            else
            {
                return (i - 12).ToString("00") + " PM";
            }
        }

        public List<ValueText> GeActiveTypeValueText()
        {
            // Inactive uses -1 rather than 0.
            return new()
            { 
                   new ValueText{ Value = 1, Text = "Active"}, 
                   new ValueText{ Value = -1, Text = "Inactive"}, 
                   new ValueText{ Value = 2, Text = "Temporary"} };
        }

        public void OnLogOut()
        {
            // Only RoleList is reset; the other cached values stay until the next
            // BindAuthParamsAsync overwrites them.
            StaticValueService.RoleList = new();
        }
    }
}
