// Stand-in for the maker's Blazor framework: a grid column, registered with the SnkGrid around it.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components;
using SnkNetShared.Enumerators;

namespace SnkNetBlazor.Grid;

public class ColumnInfo
{
    public ColumnType ColumnType { get; }
    public ColumnDataType ColumnDataType { get; }

    public ColumnInfo(ColumnType ColumnType) => this.ColumnType = ColumnType;

    public ColumnInfo(ColumnDataType ColumnDataType) => this.ColumnDataType = ColumnDataType;

    public ColumnInfo(ColumnType ColumnType, ColumnDataType ColumnDataType)
    {
        this.ColumnType = ColumnType;
        this.ColumnDataType = ColumnDataType;
    }
}

public class Column : ComponentBase
{
    [CascadingParameter] public SnkGrid Grid { get; set; }
    [Parameter] public string Property { get; set; } = "";
    [Parameter] public string Title { get; set; }
    [Parameter] public ColumnInfo PropertyInfo { get; set; }
    [Parameter] public ColumnAlignment Alignment { get; set; }
    [Parameter] public RenderFragment<dynamic> Template { get; set; }

    public string Caption => Title ?? Property;

    public string AlignClass => Alignment switch
    {
        ColumnAlignment.Center => "text-center",
        ColumnAlignment.Right => "text-end",
        _ => ""
    };

    protected override void OnInitialized() => Grid?.AddColumn(this);

    /// <summary>The row's property of that name, else the AdditionalData value at that path (a dot walks into nested JSON).</summary>
    public object ValueOf(object row)
    {
        var property = row.GetType().GetProperty(Property);
        if (property != null)
            return property.GetValue(row);
        JsonNode node = row.GetType().GetProperty("AdditionalData")?.GetValue(row) as JsonObject;
        if (node?[Property] is JsonNode whole)
            return whole;
        foreach (var part in Property.Split('.'))
            node = node is JsonObject obj ? obj[part] : null;
        return node;
    }
}
