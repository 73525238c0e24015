// Stand-in for the maker's shared library: the data shapes the pages and the API server exchange.
using System.Reflection;
using System.Text.Json;
using SnkNetShared.Enumerators;

namespace SnkNetShared.Models;

/// <summary>What a list or grid call asks for: a filter, joins, an order and a page.</summary>
public class BindDataParam
{
    public string Condition { get; set; } = "";
    public string Order { get; set; } = "";
    public int PageNumber { get; set; } = 1;
    public int PageSize { get; set; } = 10;
    public List<JoinInfoParam> JoinInfo { get; set; } = new();
}

/// <summary>One join of a list query; RefInfoColumns (name, SQL expression) come back in RefInfo.</summary>
public class JoinInfoParam
{
    public string TableName { get; set; } = "";
    public string JoinCondition { get; set; } = "";
    public Dictionary<string, string> RefInfoColumns { get; set; } = new();
    public string JoinType { get; set; }
}

public class ServerResponse
{
    public bool IsError { get; set; }
    public string ErrorMessage { get; set; } = "";
}

public class ServerResponse<T> : ServerResponse
{
    public T Result { get; set; }
}

/// <summary>A grid page of rows with the count of all rows the condition matches.</summary>
public class GridResponse<T> : ServerResponse<List<T>>
{
    public int TotalRecords { get; set; }
}

/// <summary>A file kept by the server's upload endpoint under Uploads/StoredFileName.</summary>
public class UploadResult
{
    public string FileName { get; set; } = "";
    public string StoredFileName { get; set; } = "";
}

public class TreeNode
{
    public int Id { get; set; }
    public string Code { get; set; } = "";
    public string Text { get; set; } = "";
    public int Depth { get; set; }
    public bool IsVisible { get; set; } = true;
    public CheckBoxState CheckState { get; set; }
    public List<TreeNode> Children { get; set; } = new();
}

public static class CopyObjects
{
    /// <summary>Copies every readable property of <paramref name="from"/> onto the writable one of the same name and type.</summary>
    public static void CopyTo(object from, object to)
    {
        var targets = to.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var source in from.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var target = Array.Find(targets, x => x.Name == source.Name && x.CanWrite);
            if (target == null || !source.CanRead || source.GetIndexParameters().Length > 0)
                continue;
            if (target.PropertyType.IsAssignableFrom(source.PropertyType))
                target.SetValue(to, source.GetValue(from));
        }
    }

    public static T Clone<T>(T item) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item));
}
