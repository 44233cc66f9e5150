/*
 * Checks the static filter helpers of MainViewViewModel. One wedding entry is matched against
 * filter text and against a type selection. The text of the type-filter button is built from
 * selectable items.
 */
using Geburtstagserinnerung.Model;
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.Tests;

public class MainViewFilterTests
{
    private static readonly AnniversaryViewModel Wedding =
        new(new Anniversary("Eva und Tom", new DateTime(2010, 6, 12), AnniversaryType.WeddingDay));

    [Fact]
    public void MatchesFilter_ByNameOrTypeDescriptionAndSelectedTypes()
    {
        AnniversaryType[] none = [];

        // Text that is only whitespace filters nothing out.
        Assert.True(MainViewViewModel.MatchesFilter(Wedding, "  ", none));
        // Name matching ignores case: "TOM" finds "Tom".
        Assert.True(MainViewViewModel.MatchesFilter(Wedding, "TOM", none));
        // The name does not contain this text, so the match must come from the type's description
        // text.
        Assert.True(MainViewViewModel.MatchesFilter(Wedding, "hochzeit", none));
        Assert.False(MainViewViewModel.MatchesFilter(Wedding, "Anna", none));
        // An empty selection puts no limit on types, and a selection that contains the entry's
        // type lets it pass.
        Assert.True(MainViewViewModel.MatchesFilter(Wedding, "", [AnniversaryType.WeddingDay, AnniversaryType.DeathDay]));
        // The name matches but the type is not selected, so both conditions must hold.
        Assert.False(MainViewViewModel.MatchesFilter(Wedding, "Tom", [AnniversaryType.Birthday]));
    }

    [Fact]
    public void TypeFilterButtonText_ShowsAllForNoneOrEverySelected()
    {
        // Each item's text is the enum name, which makes the expected button text predictable.
        List<SelectableEnumItem<AnniversaryType>> items = Enum.GetValues<AnniversaryType>()
            .Select(t => new SelectableEnumItem<AnniversaryType>(t, t.ToString())).ToList();
        Assert.Equal("alle", MainViewViewModel.BuildTypeFilterButtonText(items));

        items[0].IsSelected = true;
        items[3].IsSelected = true;
        // Selected items are listed by their text, in list order, separated by a comma and a
        // space.
        Assert.Equal("Birthday, DeathDay", MainViewViewModel.BuildTypeFilterButtonText(items));

        items.ForEach(i => i.IsSelected = true);
        // Selecting every type gives "alle" again, the same as selecting none.
        Assert.Equal("alle", MainViewViewModel.BuildTypeFilterButtonText(items));
    }
}
