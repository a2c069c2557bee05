/*
 * Declares a Unity property attribute, usable on fields, properties, classes and structs, that
 * only stores its settings: a list of source field names, a ConditionalType for combining them,
 * and a hideInInspector flag.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string[] sourceFields;
    public ConditionalType conditionalType;
    public bool hideInInspector;

    /// <summary>
    /// This overload never sets conditionalType, so it keeps the enum's default value.
    /// </summary>
    public ConditionalHideAttribute(bool hideInInspector, params string[] conditionalSourceFields)
    {
        this.hideInInspector = hideInInspector;
        this.sourceFields = conditionalSourceFields;
    }

    public ConditionalHideAttribute(bool hideInInspector, ConditionalType conditionalType = ConditionalType.And, params string[] conditionalSourceFields)
    {
        this.hideInInspector = hideInInspector;
        this.conditionalType = conditionalType;
        this.sourceFields = conditionalSourceFields;
    }
}
