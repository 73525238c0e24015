// Stand-in for the maker's shared library: the enumerations the pages name.
namespace SnkNetShared.Enumerators;

/// <summary>How a value is entered or kept. Reference kinds go into a row's RefIdInfo JSON.</summary>
public enum ColumnType
{
    TEXT, Number, LongString, Int, IntNonZero, DropDown, ComboBox, ListItem, Search,
    Checkbox, Upload, Uploader, ImageUrl
}

public enum ColumnDataType { String, Number, Boolean }

public enum ColumnAlignment { Left, Center, Right }

public enum CheckBoxState { Unchecked, Checked, Indeterminate }
