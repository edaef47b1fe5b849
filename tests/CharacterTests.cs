/*
 * With 200 donuts, buying characters[1] charges its cost once, marks it bought and selects it,
 * while characters[2] is refused.
 */
using Xunit;

public class CharacterTests
{
    [Fact]
    public void BuyChargesOnceAndRefusesWhatCantBeAfforded()
    {
        Play.Start();
        var prefs = Play.Find<PreferenceManager>();
        Character[] characters = Play.Find<sliderCharacterManager>().characters;
        prefs.setDonut(200);

        Assert.True(characters[1].buy());
        Assert.True(prefs.hasBeenBought(characters[1].id));
        Assert.Equal(characters[1].id, prefs.getLastSelectedCharacter());
        Assert.Equal(200 - characters[1].cost, prefs.getDonut());

        // A refused buy leaves the earlier selection in place.
        Assert.False(characters[2].buy());
        Assert.False(prefs.hasBeenBought(characters[2].id));
        Assert.Equal(characters[1].id, prefs.getLastSelectedCharacter());

        Assert.True(characters[1].buy());
        Assert.Equal(200 - characters[1].cost, prefs.getDonut());
    }
}
