using System;
using System.ComponentModel;
using System.Reflection;

namespace Geburtstagserinnerung.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// Der Text des [Description]-Attributs, sonst der Name des Werts.
    /// </summary>
    public static string GetDescription(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description
        ?? value.ToString();
}
