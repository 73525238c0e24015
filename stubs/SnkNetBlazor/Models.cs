// Stand-in for the maker's Blazor framework: the small models the pages use.
using System.ComponentModel.DataAnnotations;

namespace SnkNetBlazor.Models;

/// <summary>One choice of a list control; Data may carry the whole row.</summary>
public class ValueText
{
    public dynamic Value { get; set; }
    public string Text { get; set; } = "";
    public dynamic Data { get; set; }
}

public class InputModelBase
{
    public int Id { get; set; }
    public int ParamTypeId { get; set; }
}

public class LoginModel
{
    [Display(Name = "User Name")]
    [Required]
    public string UserName { get; set; } = "";

    [Display(Name = "Password")]
    [Required]
    public string Password { get; set; } = "";
}
