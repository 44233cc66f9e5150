using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Geburtstagserinnerung.Classes;

// Nur noch für den Import von Anniversaries.xml aus v1  – keine dynamische Typumwandlung mehr
[XmlRoot("AnniversaryList")]
public class LegacyAnniversaryList
{
    [XmlArray("Anniversaries")]
    [XmlArrayItem("Anniversary")]
    public List<LegacyAnniversary> Anniversaries { get; set; } = new();
}

public class LegacyAnniversary
{
    public DateTime Date { get; set; }
    /// <summary>
    /// Holds the type as plain text, so an unknown value does not break the import.
    /// </summary>
    public string AnniversaryType { get; set; } = string.Empty; // String statt dynamischem Enum-Typ
    public string Name { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public bool YearUnknown { get; set; }
}
