// Stand-in for the maker's shared library: the validation attributes the models use.
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace SnkNetShared.InputValidator;

/// <summary>A number must not be zero (nor empty).</summary>
public class RequiredNonZeroAttribute : ValidationAttribute
{
    public RequiredNonZeroAttribute() : base("The {0} field is required.") { }

    public override bool IsValid(object value) => value != null && Convert.ToDecimal(value) != 0;
}

/// <summary>A list must hold at least one item.</summary>
public class ListRequiredAttribute : ValidationAttribute
{
    public ListRequiredAttribute() : base("The {0} field is required.") { }

    public override bool IsValid(object value) => value is IEnumerable list && list.GetEnumerator().MoveNext();
}

/// <summary>Like RequiredNonZero, but only while the named bool property of the same object is true.</summary>
public class OptionalRequiredNonZeroAttribute : RequiredNonZeroAttribute
{
    public string ConditionProperty { get; }

    public OptionalRequiredNonZeroAttribute(string conditionProperty) => ConditionProperty = conditionProperty;

    protected override ValidationResult IsValid(object value, ValidationContext context)
    {
        var flag = context.ObjectType.GetProperty(ConditionProperty)?.GetValue(context.ObjectInstance);
        if (flag is not true || IsValid(value))
            return ValidationResult.Success;
        return new ValidationResult(FormatErrorMessage(context.DisplayName), new[] { context.MemberName });
    }
}

/// <summary>At least one upper-case letter, lower-case letter, digit and special character.</summary>
public class PasswordValidationAttribute : ValidationAttribute
{
    public override bool IsValid(object value)
    {
        var text = value as string ?? "";
        return text.Length == 0 || text.Any(char.IsUpper) && text.Any(char.IsLower) && text.Any(char.IsDigit)
            && text.Any(x => !char.IsLetterOrDigit(x));
    }
}
