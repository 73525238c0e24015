/*
 * Holds the lookup lists, menu trees, current user details and previous URL in static fields,
 * alongside string extension helpers. Static fields are shared by everything in the process, so
 * whatever fills them decides what every later read sees.
 */
using System.Text.Json.Nodes;
using RailwayCautionAlertApp.Shared.DbModels;
using SnkNetBlazor.StaticValueServices;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.UI.Services;

public static class StaticValueService
{
    public static int GetParamTypeId(this string ParamCode)
    {
        // Returns 0 when no ParamType has a matching Code, which includes the case where the list
        // has not been filled yet.
        return StaticValueService.ParamTypeList.Find(x => x.Code == ParamCode)?.Id ?? 0;
    }

    public static List<ParamType> ParamTypeList = new();
    public static List<ViewBasicParam> RoleList = new();
    public static TreeNode AllMenuList = new();
    public static TreeNode UserMenuList = new();
    private static List<string> validMenuList = new();
    public static List<string> ValidMenuList
    {
        get { return validMenuList; }
        set
        {
            validMenuList = value;
            // Passes the same list to the library's static service so that both read the same menu
            // entries.
            SnkBlazorStaticValueService.ValidMenuList = value;
        }
    }

    public static ViewPersonParam UserInfo = new();
    public static string UserInfoImage
    {
        get
        {
            if (UserInfo.AdditionalData["UploadedFile"] is not JsonArray files)
                return "";

            // Only the first uploaded file is used, and an empty array gives an empty string.
            var file = files.FirstOrDefault();
            return file?["StoredFileName"]?.ToString() ?? "";
        }
    }
    public static string PrevUrl = "";
    public static string CapitalizeEachWord(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input; // Return empty or null as-is
        }

        // Use the current culture's TextInfo to get the title case
        // This often handles words after spaces and hyphens.
        return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
    }
}
