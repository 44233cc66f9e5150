namespace Geburtstagserinnerung.Model;

/// <summary>
/// The Description text is the German display name of each value.
/// </summary>
public enum AnniversaryType
{
    /// <summary>
    /// Birthday
    /// </summary>
    [System.ComponentModel.Description("Geburtstag")]
    Birthday,

    /// <summary>
    /// Wedding Day
    /// </summary>
    [System.ComponentModel.Description("Hochzeitstag")]
    WeddingDay,

    /// <summary>
    /// Anniversary
    /// </summary>
    [System.ComponentModel.Description("Jahrestag")]
    Anniversary,

    /// <summary>
    /// Day of death
    /// </summary>
    [System.ComponentModel.Description("Todestag")]
    DeathDay,

    /// <summary>
    /// Saint's day (name day)
    /// </summary>
    [System.ComponentModel.Description("Namenstag")]
    NameDay
}
