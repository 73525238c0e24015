/*
 * Row shapes for the param tables and for the login answer. Each of five param kinds gets an
 * entity class over ParamBase and a View subclass that adds a RefInfo JSON string. PersonParam
 * also adds an optional UserId and FarmId, and TransactionParam adds a date, a status and ParamId.
 * JSON-valued columns are strings that start as "{}", so a new object serializes to empty JSON
 * rather than null.
 */
using System.Text.Json.Nodes;

namespace RailwayCautionAlertApp.Shared.DbModels;

/// <summary>
/// Pages look a kind up here by its Code and store its Id in a row's ParamTypeId; the transaction
/// page finds LOGVERIFICATION this way.
/// </summary>
public class ParamType
{
    public int Id { get; set; }
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
}

/// <summary>The columns every param table shares; PrimaryInfo and RefIdInfo hold JSON text.</summary>
public abstract class ParamBase
{
    public int Id { get; set; }
    public int ParamTypeId { get; set; }
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public bool IsActive { get; set; } = true;
    public string PrimaryInfo { get; set; } = "{}";
    public string RefIdInfo { get; set; } = "{}";
    /// <summary>PrimaryInfo, RefIdInfo and RefInfo merged by SetAdditionalData.</summary>
    public JsonObject AdditionalData { get; set; } = new();
}

public class BasicParam : ParamBase { }

/// <summary>
/// This is the only view class that carries TypeCode as well as RefInfo.
/// </summary>
public class ViewBasicParam : BasicParam
{
    public string TypeCode { get; set; } = "";
    public string RefInfo { get; set; } = "{}";
}

public class SetupParam : ParamBase { }

public class ViewSetupParam : SetupParam
{
    public string RefInfo { get; set; } = "{}";
}

public class PersonParam : ParamBase
{
    /// <summary>
    /// Nullable, so a person with no linked user or farm stores null rather than 0.
    /// </summary>
    public int? UserId { get; set; }
    public int? FarmId { get; set; }
}

public class ViewPersonParam : PersonParam
{
    public string RefInfo { get; set; } = "{}";
}

public class ItemParam : ParamBase { }

public class ViewItemParam : ItemParam
{
    public string RefInfo { get; set; } = "{}";
}

public class TransactionParam : ParamBase
{
    public DateTime TransactionDate { get; set; }
    /// <summary>0 pending, 1 approved.</summary>
    public int StatusId { get; set; }
    public int ParamId { get; set; }
}

public class ViewTransactionParam : TransactionParam
{
    public string RefInfo { get; set; } = "{}";
}

/// <summary>The signed-in user as the login answers it; OtherInfo holds the RoleIds JSON.</summary>
public class ViewUser
{
    public int Id { get; set; }
    public string UserName { get; set; } = "";
    public string Token { get; set; } = "";
    public string OtherInfo { get; set; } = "{}";
}
