/*
 * Holds the airport ids a user is authorized for, in a list that starts empty and is marked
 * JsonPropInfo.
 */
using SnkNetShared.Enumerators;
using SnkNetShared.Services;
using System.ComponentModel.DataAnnotations;


namespace RailwayCautionAlertApp.UI.Pages.Setup.PersonSetup
{
    public class EmployeeAirportModel
    {
        [Display(Name = "User is Authorized for these Airports")]
        [JsonPropInfo]
        public List<int> AirportIds { get; set; } = new List<int>();
    }
}
