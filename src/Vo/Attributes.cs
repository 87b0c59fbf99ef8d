using System;

/// <summary>
/// Marks a reference the inspector flags while it is unassigned; no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RequireReference : Attribute
{
}

/// <summary>
/// Shows the field in the inspector only while the named bool member (private too) is true.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ShowIfBool : Attribute
{
    public readonly string member;

    public ShowIfBool(string member)
    {
        this.member = member;
    }
}

/// <summary>
/// Hides the field in the inspector while the named bool member (private too) is true.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HideIfBool : Attribute
{
    public readonly string member;

    public HideIfBool(string member)
    {
        this.member = member;
    }
}

/// <summary>
/// Shows the field in the inspector only while the named enum member has one of the given values.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ShowIfEnum : Attribute
{
    public readonly string member;
    public readonly string[] names;

    public ShowIfEnum(string member, params string[] names)
    {
        this.member = member;
        this.names = names;
    }
}

/// <summary>
/// Draws a string field as a dropdown of the project's tags.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class GameObjectTag : Attribute
{
}

/// <summary>
/// Draws a string field as a dropdown of the project's sorting layers.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SortingLayerAttribute : Attribute
{
}
