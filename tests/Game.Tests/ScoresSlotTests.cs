/*
 * Tests PlayerScoresSlotContainer.NumberToImage on a bare slot built outside any scene: Digits
 * makes ten named sprites and Slot five Images. The assembly attribute stops test classes from
 * running in parallel, since they share one running game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScoresSlotTests
{
    static Sprite[] Digits()
    {
        var digits = new Sprite[10];
        for (int i = 0; i < 10; i++) digits[i] = new Sprite { name = "Digit" + i };
        return digits;
    }

    static PlayerScoresSlotContainer Slot()
    {
        var slot = new GameObject("Slot").AddComponent<PlayerScoresSlotContainer>();
        for (int i = 0; i < 5; i++) slot.PlayerBoxesNumbers[i] = new GameObject("Number" + i).AddComponent<Image>();
        return slot;
    }

    [Fact]
    public void ZeroShowsOneDigitAndClearsTheRest()
    {
        var slot = Slot();
        var digits = Digits();
        slot.NumberToImage(0, digits);
        Assert.Same(digits[0], slot.PlayerBoxesNumbers[0].sprite);
        for (int i = 1; i < 5; i++) Assert.Null(slot.PlayerBoxesNumbers[i].sprite);
    }

    [Theory]
    [InlineData(105, new[] { 5, 0, 1, -1, -1 })]
    [InlineData(12345, new[] { 5, 4, 3, 2, 1 })]
    public void DigitsGoUnitsFirstKeepingInnerZerosAndClearingTheRest(int number, int[] shown)
    {
        var slot = Slot();
        var digits = Digits();
        slot.NumberToImage(number, digits);
        // Position 0 holds the units: 105 fills 5, 0, 1 and clears the last two, and -1 in the
        // expected data stands for null.
        Assert.Equal(shown.Select(d => d < 0 ? null : digits[d]), slot.PlayerBoxesNumbers.Select(i => i.sprite));
    }
}
