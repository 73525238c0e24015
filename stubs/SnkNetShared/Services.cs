// Stand-in for the maker's shared library: attributes and helpers for rows kept partly in JSON.
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;

namespace SnkNetShared.Services;

/// <summary>
/// Marks a model property kept in the row's JSON: reference kinds go into RefIdInfo, the rest
/// into PrimaryInfo.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class JsonPropInfoAttribute : Attribute
{
    public ColumnType ColumnType { get; }

    public JsonPropInfoAttribute(ColumnType columnType = ColumnType.TEXT) => ColumnType = columnType;

    public bool IsReference => ColumnType is ColumnType.Int or ColumnType.IntNonZero or ColumnType.DropDown
        or ColumnType.ComboBox or ColumnType.ListItem or ColumnType.Search;
}

/// <summary>Names the page method that runs when this field changes in the form.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class OnInputChangeAttribute : Attribute
{
    public string MethodName { get; }

    public OnInputChangeAttribute(string methodName) => MethodName = methodName;
}

public static class SetAdditionalInfo
{
    static readonly string[] JsonColumns = { "PrimaryInfo", "RefIdInfo", "RefInfo" };

    /// <summary>Merges a row's PrimaryInfo, RefIdInfo and RefInfo JSON into its AdditionalData (one row or a list).</summary>
    public static void SetAdditionalData(this object item)
    {
        if (item is IEnumerable list and not string)
        {
            foreach (var row in list)
                row?.SetAdditionalData();
            return;
        }
        var property = item?.GetType().GetProperty("AdditionalData");
        if (property == null)
            return;
        var data = property.GetValue(item) as JsonObject ?? new JsonObject();
        foreach (var column in JsonColumns)
            Merge(data, item.GetType().GetProperty(column)?.GetValue(item) as string);
        property.SetValue(item, data);
    }

    /// <summary>Copies the keys of a JSON object text into <paramref name="data"/>.</summary>
    public static void Merge(JsonObject data, string json)
    {
        if (string.IsNullOrWhiteSpace(json) || JsonNode.Parse(json) is not JsonObject source)
            return;
        foreach (var pair in source.ToList())
            data[pair.Key] = pair.Value?.DeepClone();
    }

    /// <summary>Copies AdditionalData values back onto the properties of the same name.</summary>
    public static void SetFromAdditionalData(this object item)
    {
        if (item?.GetType().GetProperty("AdditionalData")?.GetValue(item) is not JsonObject data)
            return;
        foreach (var property in item.GetType().GetProperties().Where(x => x.CanWrite && x.Name != "AdditionalData"))
        {
            if (data[property.Name] is JsonNode node)
                property.SetValue(item, node.Deserialize(property.PropertyType));
        }
    }
}

public static class JsonToValueConvertService
{
    public static int? ToInt(this JsonNode node)
    {
        if (node is not JsonValue value)
            return null;
        if (value.TryGetValue(out int number))
            return number;
        if (value.TryGetValue(out double real))
            return (int)real;
        return int.TryParse(value.ToString(), out number) ? number : null;
    }

    public static bool ToBoolean(this JsonNode node)
    {
        if (node is not JsonValue value)
            return false;
        if (value.TryGetValue(out bool flag))
            return flag;
        return bool.TryParse(value.ToString(), out flag) ? flag : node.ToInt() > 0;
    }
}

/// <summary>Check-box trees: ticks, depth, visibility, and the ticked codes.</summary>
public static class TreeViewService
{
    public static void SetCheck(TreeNode node, List<string> codes)
    {
        node.CheckState = codes.Contains(node.Code) ? CheckBoxState.Checked : CheckBoxState.Unchecked;
        node.Children.ForEach(x => SetCheck(x, codes));
    }

    public static void SetDepth(TreeNode node, int depth)
    {
        node.Depth = depth;
        node.Children.ForEach(x => SetDepth(x, depth + 1));
    }

    /// <summary>A parent is ticked when all its children are, half-ticked when some are.</summary>
    public static void SetParentCheckState(TreeNode node)
    {
        if (node.Children.Count == 0)
            return;
        node.Children.ForEach(SetParentCheckState);
        if (node.Children.All(x => x.CheckState == CheckBoxState.Checked))
            node.CheckState = CheckBoxState.Checked;
        else if (node.Children.All(x => x.CheckState == CheckBoxState.Unchecked))
            node.CheckState = CheckBoxState.Unchecked;
        else
            node.CheckState = CheckBoxState.Indeterminate;
    }

    /// <summary>Shows the node with that id and everything under it.</summary>
    public static void SetVisibleIncludeChildren(TreeNode node, int id)
    {
        if (node.Id == id)
        {
            SetVisible(node);
            return;
        }
        node.Children.ForEach(x => SetVisibleIncludeChildren(x, id));
    }

    static void SetVisible(TreeNode node)
    {
        node.IsVisible = true;
        node.Children.ForEach(SetVisible);
    }

    /// <summary>Sets a node's tick, and its children's with it.</summary>
    public static void SetCheckState(TreeNode node, CheckBoxState state)
    {
        node.CheckState = state;
        node.Children.ForEach(x => SetCheckState(x, state));
    }

    /// <summary>Adds the codes of the ticked and half-ticked nodes (a half-ticked parent gives access to its ticked children).</summary>
    public static void GetCheckedNodes(TreeNode node, ref List<string> codes)
    {
        if (node.CheckState != CheckBoxState.Unchecked && node.Code.Length > 0)
            codes.Add(node.Code);
        foreach (var child in node.Children)
            GetCheckedNodes(child, ref codes);
    }
}
