/*
 * Reads an old XML list with XmlSerializer into LegacyAnniversaryList and checks each field of two
 * entries. The type must come through as plain text, whatever it holds. The second entry leaves
 * out Notes and YearUnknown, so the test expects defaults for them.
 */
using System.Xml.Serialization;
using Geburtstagserinnerung.Classes;

namespace Geburtstagserinnerung.Tests;

public class LegacyImportTests
{
    [Fact]
    public void GeburtstageXml_IsReadWithTypeAsText()
    {
        // The first entry has all five elements; the second has only Date, AnniversaryType and
        // Name.
        const string xml = """
            <?xml version="1.0" encoding="utf-8"?>
            <AnniversaryList>
              <Anniversaries>
                <Anniversary>
                  <Date>1975-04-09T00:00:00</Date>
                  <AnniversaryType>WeddingAnniversary</AnniversaryType>
                  <Name>Oma und Opa</Name>
                  <Notes>Blumen</Notes>
                  <YearUnknown>true</YearUnknown>
                </Anniversary>
                <Anniversary>
                  <Date>1990-12-01T00:00:00</Date>
                  <AnniversaryType>Unbekannt</AnniversaryType>
                  <Name>Max</Name>
                </Anniversary>
              </Anniversaries>
            </AnniversaryList>
            """;

        LegacyAnniversaryList list = (LegacyAnniversaryList)new XmlSerializer(typeof(LegacyAnniversaryList))
            .Deserialize(new StringReader(xml))!;

        Assert.Equal(2, list.Anniversaries.Count);
        LegacyAnniversary first = list.Anniversaries[0];
        // Date is parsed from the xs:dateTime text into a local midnight DateTime.
        Assert.Equal((new DateTime(1975, 4, 9), "WeddingAnniversary", "Oma und Opa", "Blumen", true),
            (first.Date, first.AnniversaryType, first.Name, first.Notes, first.YearUnknown));
        // Absent elements are expected to give an empty Notes string, not null, and YearUnknown
        // false.
        Assert.Equal(("Unbekannt", "", false), (list.Anniversaries[1].AnniversaryType, list.Anniversaries[1].Notes, list.Anniversaries[1].YearUnknown));
    }
}
