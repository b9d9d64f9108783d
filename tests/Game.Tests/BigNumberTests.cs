/*
 * Checks BigNumber in two ways. The first test traces which calls change the number they are
 * called on and return it, and which operators leave their operands alone and return a new value.
 * The second test builds a number from a double and compares the text of its three display methods
 * against fixed strings, including unit suffixes and negative values.
 */
using Xunit;

/// <summary>
/// BigNumber, which every price and reward rests on: arithmetic, comparisons and the display with
/// unit suffixes.
/// </summary>
public class BigNumberTests
{
    [Fact]
    public void ArithmeticChangesInPlaceOrMakesANewNumber()
    {
        var n = new BigNumber(100);
        // Times returns the same instance it changed, so n is 300 here. Add and Minus then move it
        // to 350 and 325.
        Assert.Same(n, n.Times(3));
        n.Add(new BigNumber(50));
        n.Minus(new BigNumber(25));
        Assert.Equal(325, n.TurnToDouble());

        // The copy is independent: SetNumber changes and returns the copy, while n stays at 325.
        var copy = new BigNumber(n);
        Assert.Same(copy, copy.SetNumber(1f));
        Assert.Equal(325, n.TurnToDouble());

        Assert.Equal(650, (n + n).TurnToDouble());
        Assert.Equal(300, (n - new BigNumber(25)).TurnToDouble());
        Assert.Equal(162.5, (n * 0.5f).TurnToDouble());
        Assert.Equal(0.25, (new BigNumber(1) / new BigNumber(4)).TurnToDouble());
        // After four operator uses n is still 325, so +, -, * and / build new numbers instead of
        // changing n.
        Assert.Equal(325, n.TurnToDouble());

        n.ResetBigNum();
        Assert.Equal(0, n.TurnToDouble());
    }

    [Theory]
    [InlineData(0, "0", "0", "0")]
    [InlineData(2.5, "2", "2.5", "2.5")]
    [InlineData(123456, "123.45K", "123.45K", "123K")]
    [InlineData(1e15, "1aa", "1aa", "1aa")]
    [InlineData(3e93, "3ba", "3ba", "3ba")]
    [InlineData(-1234, "-1.23K", "-1.23K", "-1.23K")]
    [InlineData(90000 * (double)1.3f, "117K", "117K", "117K")]   // float noise of a multiplier loses no digit
    public void DisplayCutsToUnits(double value, string round, string full, string threeDigits)
    {
        var n = new BigNumber(value);
        Assert.Equal(round, n.ToRoundString());
        Assert.Equal(full, n.ToString());
        Assert.Equal(threeDigits, n.To3LengthString());
    }
}
